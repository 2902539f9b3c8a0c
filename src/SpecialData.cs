/*
 * Represents a special shop offer read from an RPC_Builder: the base offer fields first, then a
 * one-byte count and that many SpecialItem entries. getDataForDebugging adds the item count and
 * each item's debug text after the base text.
 */
using System.Collections.Generic;

public class SpecialData : ShopOfferBase
{
    public List<SpecialItem> items = new List<SpecialItem>();

    public SpecialData()
        : base(SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_SPECIAL)
    {
    }

    public SpecialData(RPC_Builder b)
        : base(SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_SPECIAL)
    {
        base.InitFrom(b);
        // The count is one byte, so at most 255 items are read; each SpecialItem reads its fields
        // from the same builder in sequence.
        byte num = b.Read_UINT1();
        for (int i = 0; i < num; i++)
        {
            this.items.Add(new SpecialItem(b));
        }
    }

    public override string getDataForDebugging()
    {
        string str = "#SpecialData:\n";
        str += base.getDataForDebugging();
        string[] strArray = new string[] { str, "Items.Count=", this.items.Count.ToString(), "\n" };
        str = string.Concat(strArray);
        for (int i = 0; i < this.items.Count; i++)
        {
            str = str + i + ") " + this.items[i].getDataForDebugging();
        }
        return str;
    }
}
