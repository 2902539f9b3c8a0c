// Stand-in for the game's servers: the crafting server's answers (crafts and fusions).
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    /// <summary>
    /// Applies crafts and fusions to the account kept in memory, from the data file's catalogue
    /// (the recipes Recipe builds) and its fusion tables, as the client's CraftingCreatures and
    /// FusionMaster compute them.
    /// </summary>
    public static class CraftingServer
    {
        /// <summary>
        /// The recipe of the creature at position i of its set: id and result the creature, grid
        /// ranking i (the champion 16, its own slot), one ingredient: the colour's soul currency
        /// (colour + 3) as recipeCosts gives for the type, mFirstTimeCount the first craft's cost.
        /// </summary>
        public static Recipe Recipe(JsonNode cat, JsonNode color, JsonNode creature, int i)
        {
            string type = (string)creature["type"];
            JsonNode cost = cat["recipeCosts"][type];
            Recipe recipe = new Recipe { mID = (int)creature["id"], mRanking = type == "CHAMPION" ? 16 : i, mFirstTimeCount = (int)cost["firstTime"] };
            recipe.mResult = new RPC_DATA_RecipeIngredient { mIngredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, mIdResult = recipe.mID, mCount = 1 };
            recipe.mIngredients.Add(new RPC_DATA_RecipeIngredient { mIngredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CURRENCY, mIdResult = SoulCurrency(color), mCount = (int)cost["souls"] });
            return recipe;
        }

        private static int SoulCurrency(JsonNode color)
        {
            return GameData.E<SET_COLOR>((string)color["color"]) + 3;
        }

        /// <summary>
        /// 50 (u32 account id | u8 crafting type | u16 set id | u16 quantity | Recipe) → the
        /// creature's recipe from the catalogue: quantity × its souls (× mFirstTimeCount while the
        /// account has none of it) are taken and quantity creatures given, then SUCCESS; too few
        /// souls: NOT_ENOUGHT_RESOURCES. A monster crafted for the first time also brings 92
        /// RPC_Event_FirstTimeMonster with the minions that follow it in its set (up to three, one
        /// each), which the account gets too.
        /// </summary>
        public static void Craft(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4();
            r.Read_UINT1();
            r.Read_UINT2();
            int quantity = r.Read_UINT2();
            Recipe sent = new Recipe(r);
            Account a = GameData.Find(x => x.Id == id);
            var (color, _, set, index) = Find(sent.mResult.mIdResult);
            JsonNode creature = set[index];
            Recipe recipe = Recipe(GameData.Data["catalogue"], color, creature, index);
            bool first = Owned(a, recipe.mID) == null;
            uint price = (uint)(quantity * (first ? recipe.mFirstTimeCount : recipe.mIngredients[0].mCount));
            if (!GameData.Pay(a, recipe.mIngredients[0].mIdResult, price))
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ENOUGHT_RESOURCES, FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT);
                return;
            }
            GameData.Give(a, new RewardItem(REWARD_TYPE.REWARD_TYPE_CREATURE, 0, recipe.mID, quantity));
            Program.Print("CS account " + id + " crafted " + quantity + " x creature " + recipe.mID + " for " + price + " of currency " + recipe.mIngredients[0].mIdResult);
            if (first && (string)creature["type"] == "MONSTER")
            {
                RewardItem[] minions = set.Skip(index + 1).TakeWhile(x => (string)x["type"] == "MINION").Take(3)
                    .Select(x => new RewardItem(REWARD_TYPE.REWARD_TYPE_CREATURE, 0, (int)x["id"], 1)).ToArray();
                foreach (RewardItem minion in minions)
                    GameData.Give(a, minion);
                c.Send(new RPC_Event_FirstTimeMonster(), b =>
                {
                    b.Write_UINT4((uint)recipe.mID);
                    b.Write_UINT1((byte)minions.Length);
                    foreach (RewardItem minion in minions)
                        minion.AddTo(b);
                }, "monster " + recipe.mID + " with " + minions.Length + " minions");
            }
            c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT);
        }

        /// <summary>
        /// 91 (u32 account id | u32 creature id | u16 duplicates held | u16 duplicates needed) → with
        /// the fusion table of the set's tier (its place in the colour, from 1): below the type's
        /// max level, holding the duplicates the level needs and its soft currency cost, these are
        /// taken and the level rises, SUCCESS with the creature id as value; too few: NOT_ENOUGHT_RESOURCES;
        /// a creature not owned or at its max level: EXCECUTED_FAIL.
        /// </summary>
        public static void Fusion(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4(), creatureId = r.Read_UINT4();
            Account a = GameData.Find(x => x.Id == id);
            var (_, tier, set, index) = Find((int)creatureId);
            string type = (string)set[index]["type"];
            JsonNode table = GameData.Data["fusion"].AsArray().First(t => (int)t["tier"] == tier);
            JsonNode owned = Owned(a, (int)creatureId);
            RPC_RECEIVE_STATE state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL;
            lock (GameData.Accounts)
            {
                int level = owned == null ? 0 : (int)owned["level"];
                if (level > 0 && level < (int)table["maxLevels"][type])
                {
                    int needed = (int)table["duplicates"][level.ToString()];
                    uint cost = (uint)table["costSC"][type][level.ToString()];
                    state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ENOUGHT_RESOURCES;
                    if ((int)owned["count"] >= needed && GameData.Pay(a, (int)CURRENCY_LIST.CL_SOFTCURRENCY, cost))
                    {
                        owned["count"] = GameData.Number((int)owned["count"] - needed);
                        owned["level"] = GameData.Number(level + 1);
                        state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS;
                        Program.Print("CS account " + id + " fused creature " + creatureId + " to level " + (level + 1) + " for " + needed + " duplicates and " + cost + " soft currency");
                    }
                }
            }
            c.Ack(state, FL_RPCTYPE.FL_RPCTYPE_CS_FUSION, creatureId);
        }

        internal static JsonNode Owned(Account a, int creatureId)
        {
            lock (GameData.Accounts)
                return a.Player["creatures"].AsArray().FirstOrDefault(x => (int)x["id"] == creatureId);
        }

        /// <summary>
        /// The colour holding the creature, its set's place there (from 1, the tier), the set's
        /// creatures in order and the creature's place in the set.
        /// </summary>
        internal static (JsonNode, int, JsonNode[], int) Find(int creatureId)
        {
            JsonNode cat = GameData.Data["catalogue"];
            foreach (JsonNode color in cat["colors"].AsArray())
                for (int s = 0; s < color["sets"].AsArray().Count; s++)
                {
                    int[] ids = color["sets"][s]["creatures"].AsArray().Select(x => (int)x).ToArray();
                    if (ids.Contains(creatureId))
                        return (color, s + 1, ids.Select(i => cat["creatures"].AsArray().First(x => (int)x["id"] == i)).ToArray(), System.Array.IndexOf(ids, creatureId));
                }
            throw new System.IO.InvalidDataException("data.json: no set holds creature " + creatureId);
        }
    }
}
