/*
 * Maps the StockItem table, which holds a company's goods, as a read-only record whose key column
 * is named ItemId. A list class and a controller load many items from a query. The product page
 * loads a single one by the id in its address and prices it from these columns.
 */
using SubSonic;

namespace Bralafen.DAL
{
    /// <summary>
    /// A stock item that a supplier company sells.
    /// </summary>
    public class StockItem : ActiveRecord<StockItem>
    {
        /// <summary>
        /// The key column is ItemId, not StockItemId, and this matches the ItemId used by SaleItem
        /// and Photo.
        /// </summary>
        public static readonly TableSchema.Table Schema = new TableSchema.Table("StockItem", "ItemId");

        public StockItem() : base(Schema) { }
        /// <summary>
        /// The product page passes the query string's "ID" text straight in as itemId.
        /// </summary>
        public StockItem(object itemId) : this() { LoadByKey(itemId); }

        public int ItemId { get { return GetColumnValue<int>("ItemId"); } }
        public int LegalEntityId { get { return GetColumnValue<int>("LegalEntityId"); } }
        public string Name { get { return GetColumnValue<string>("Name"); } }
        /// <summary>
        /// The product page shows SellingPricePerUnit unless SpecialPrice is above zero and today
        /// lies between SpecialStart and SpecialEnd. For example, a selling price of 50 with a
        /// special of 40 shows R 40 only inside that window. CostPerUnit is never shown.
        /// </summary>
        public decimal? SellingPricePerUnit { get { return GetColumnValue<decimal?>("SellingPricePerUnit"); } }
        public decimal? CostPerUnit { get { return GetColumnValue<decimal?>("CostPerUnit"); } }
        public decimal? SpecialPrice { get { return GetColumnValue<decimal?>("SpecialPrice"); } }
        public System.DateTime? SpecialStart { get { return GetColumnValue<System.DateTime?>("SpecialStart"); } }
        public System.DateTime? SpecialEnd { get { return GetColumnValue<System.DateTime?>("SpecialEnd"); } }
    }

    public class StockItemCollection : ActiveList<StockItem, StockItemCollection> { }

    public class StockItemController
    {
        /// <summary>
        /// Each call builds a fresh collection, so every call reads the table again.
        /// </summary>
        public StockItemCollection FetchByQuery(Query qry) { return new StockItemCollection().Load(qry); }
    }
}
