// Stand-in for the game's servers: the shop server's answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    /// <summary>
    /// The shop of the data file's "shop" section: offers bought with the account's currencies, and
    /// store receipts, each redeemed once, for real-money offers.
    /// </summary>
    public static class ShopServer
    {
        private static readonly HashSet<string> RedeemedOrders = new HashSet<string>();

        private static IEnumerable<JsonNode> Offers
        {
            get { return GameData.Data["shop"]["categories"].AsArray().SelectMany(c => c["offers"].AsArray()); }
        }

        /// <summary>
        /// The bundles of the offers' thumbnails, one per package id.
        /// </summary>
        public static IEnumerable<string> Bundles()
        {
            return Offers.Select(o => "shopofferthumbspackage" + o["idPackage"] + ".core").Distinct();
        }

        /// <summary>
        /// 51 (u32 account id) → 52 ShopData: u8 FL_SHOP_DATA_TYPE | u8 n × {u8 VISIBLE_IN_SHOP_SCENE |
        /// u8 SHOP_CATEGORY_STYLE | u8 n × {u8 SHOP_OFFER_TYPE | offer}}; an offer is ShopBase (u32 id |
        /// u8 OFFER_STYLE | u8 PROMOTION_TYPE | str8 banderole | u16 idPackage | u16 idContent | u16 idLoca),
        /// then for a booster u8 OFFER_RUNTIME_TYPE | u32 runtime | u8 SHOP_CURRENCY | u16 price, for a hard
        /// currency package u8 iap id | RewardItem.
        /// </summary>
        public static void Get(Connection c, byte[] frame)
        {
            c.Send(new RPC_SS_Init(), b =>
            {
                b.Write_UINT1((byte)FL_SHOP_DATA_TYPE.LIVE);
                GameData.Each(b, GameData.Data["shop"]["categories"], false, category =>
                {
                    b.Write_UINT1(GameData.E<VISIBLE_IN_SHOP_SCENE>((string)category["category"]));
                    b.Write_UINT1(GameData.E<SHOP_CATEGORY_STYLE>((string)category["style"]));
                    GameData.Each(b, category["offers"], false, o =>
                    {
                        bool package = IsPackage(o);
                        b.Write_UINT1((byte)(package ? SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE : SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER));
                        DatabaseInit.WriteShopBase(b, o);
                        if (package)
                        {
                            b.Write_UINT1((byte)o["iapId"]);
                            GameData.Reward(o["rewards"][0]).AddTo(b);
                            return;
                        }
                        b.Write_UINT1(GameData.E<OFFER_RUNTIME_TYPE>((string)o["runtimeType"]));
                        b.Write_UINT4((uint)o["runtimeValue"]);
                        b.Write_UINT1(GameData.E<SHOP_CURRENCY>((string)o["currency"]));
                        b.Write_UINT2((ushort)o["price"]);
                    });
                });
            }, "for account " + Program.Body(frame).Read_UINT4());
        }

        /// <summary>
        /// 53 (u32 account id | u32 offer id | u8 SHOP_OFFER_TYPE) → the price is taken from the
        /// account's currency and 55 brings the offer's rewards (LIVE), credited; ERROR_POSSIBLE_NEGATIVE_CURRENCY
        /// when the account has too little; EXCECUTED_FAIL for an unknown offer or one paid with real money.
        /// </summary>
        public static void Buy(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4(), offerId = r.Read_UINT4();
            Account a = GameData.Find(x => x.Id == id);
            JsonNode o = Offers.FirstOrDefault(x => (uint)x["id"] == offerId);
            if (a == null || o == null || IsPackage(o) || (string)o["currency"] == "REAL_MONEY")
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL, FL_RPCTYPE.FL_RPCTYPE_SS_BUY);
                return;
            }
            byte currency = GameData.E<SHOP_CURRENCY>((string)o["currency"]);
            if (!GameData.Pay(a, currency, (uint)o["price"]))
            {
                Program.Print("SS account " + a.Id + " has too little " + (SHOP_CURRENCY)currency + " for offer " + offerId);
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_POSSIBLE_NEGATIVE_CURRENCY, FL_RPCTYPE.FL_RPCTYPE_SS_BUY);
                return;
            }
            Program.Print("SS account " + a.Id + " bought offer " + offerId + " for " + o["price"] + " " + (SHOP_CURRENCY)currency + ", has " + Currency(a, currency));
            RewardServer.SendRewards(c, new RPC_SS_Buyed(), a, o["rewards"], (byte)FL_SHOP_DATA_TYPE.LIVE);
        }

        /// <summary>
        /// 54 (u8 FL_DEVICE_TYPE | str16 receipt | u8 iap id | u32 account id | u32 offer id | u8
        /// SHOP_OFFER_TYPE) → for a store receipt (the purchase's JSON) of that offer's product
        /// "iap_&lt;id&gt;", purchased (state 0), whose order was not redeemed before: the offer's rewards
        /// are credited and come back as 55 (LIVE); anything else: PURCHASE_VALIDATION_FAILED.
        /// </summary>
        public static void ValidateReceipe(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            r.Read_UINT1();
            string receipt = r.Read_EXTENDED_STRING();
            int iapId = r.Read_UINT1();
            uint id = r.Read_UINT4(), offerId = r.Read_UINT4();
            Account a = GameData.Find(x => x.Id == id);
            JsonNode o = Offers.FirstOrDefault(x => (uint)x["id"] == offerId);
            string order = Order(receipt, "iap_" + iapId);
            bool valid = a != null && o != null && order != null && iapId == (IsPackage(o) ? (int)o["iapId"] : (string)o["currency"] == "REAL_MONEY" ? (int)o["price"] : -1);
            lock (RedeemedOrders)
                valid = valid && RedeemedOrders.Add(order);
            if (!valid)
            {
                Program.Print("SS receipt for offer " + offerId + " rejected");
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_PURCHASE_VALIDATION_FAILED, FL_RPCTYPE.FL_RPCTYPE_SS_VALIDATERECEIPE);
                return;
            }
            RewardServer.SendRewards(c, new RPC_SS_Buyed(), a, o["rewards"], (byte)FL_SHOP_DATA_TYPE.LIVE);
            Program.Print("SS account " + a.Id + " paid order " + order + " for offer " + offerId + ", has " + Currency(a, 2) + " HARD");
        }

        /// <summary>
        /// The order id of a purchased store receipt of that product, else null.
        /// </summary>
        private static string Order(string receipt, string product)
        {
            try
            {
                JsonNode p = JsonNode.Parse(receipt);
                return (string)p["productId"] == product && (int)p["purchaseState"] == 0 && !string.IsNullOrEmpty((string)p["orderId"]) ? (string)p["orderId"] : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsPackage(JsonNode o)
        {
            return o["iapId"] != null;
        }

        private static uint Currency(Account a, int id)
        {
            lock (GameData.Accounts)
                return (uint)a.Player["currencies"]["list"].AsArray().First(x => (int)x["id"] == id)["current"];
        }
    }
}
