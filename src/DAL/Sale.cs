/*
 * Maps a quote and its lines onto three records over the Sale, SaleItem and SaleService tables,
 * each reading and writing columns by name. A line points at its quote through SaleId and at what
 * it sells through ItemId or ServiceId. SaleId has no setter on Sale and only exists once the
 * quote is loaded or saved, so a quote is saved before its lines can be given that SaleId. Only
 * Sale has a list class here, so lines are handled one record at a time.
 */
using SubSonic;

namespace Bralafen.DAL
{
    /// <summary>
    /// A quote of one supplier company to one client, with its SaleItem and SaleService lines.
    /// </summary>
    public class Sale : ActiveRecord<Sale>
    {
        /// <summary>
        /// The table name and its primary key column, which SaleId reads and which the base record
        /// uses to find the row.
        /// </summary>
        public static readonly TableSchema.Table Schema = new TableSchema.Table("Sale", "SaleId");

        public Sale() : base(Schema) { }

        /// <summary>
        /// This property has no setter: a new quote has no key until it is saved and the table
        /// supplies one.
        /// </summary>
        public int SaleId { get { return GetColumnValue<int>("SaleId"); } }
        public int SaleClientId { get { return GetColumnValue<int>("SaleClientId"); } set { SetColumnValue("SaleClientId", value); } }
        /// <summary>
        /// ClientTypeId, StatusId, SalesPersonId and BranchId are plain ints, so unlike the
        /// nullable money columns they cannot hold null on this record.
        /// </summary>
        public int ClientTypeId { get { return GetColumnValue<int>("ClientTypeId"); } set { SetColumnValue("ClientTypeId", value); } }
        public int SalesPersonId { get { return GetColumnValue<int>("SalesPersonId"); } set { SetColumnValue("SalesPersonId", value); } }
        public int LegalEntityId { get { return GetColumnValue<int>("LegalEntityId"); } set { SetColumnValue("LegalEntityId", value); } }
        /// <summary>
        /// This is kept as text, not a number, as are the DiscountPercent columns of both line
        /// classes.
        /// </summary>
        public string DiscountPercent { get { return GetColumnValue<string>("DiscountPercent"); } set { SetColumnValue("DiscountPercent", value); } }
        public int StatusId { get { return GetColumnValue<int>("StatusId"); } set { SetColumnValue("StatusId", value); } }
        /// <summary>
        /// This is nullable, so a quote with no total reads null rather than zero; the same holds
        /// for AmountReceivable.
        /// </summary>
        public decimal? TotalPrice { get { return GetColumnValue<decimal?>("TotalPrice"); } set { SetColumnValue("TotalPrice", value); } }
        public decimal? AmountReceivable { get { return GetColumnValue<decimal?>("AmountReceivable"); } set { SetColumnValue("AmountReceivable", value); } }
        public string Notes { get { return GetColumnValue<string>("Notes"); } set { SetColumnValue("Notes", value); } }
        public int BranchId { get { return GetColumnValue<int>("BranchId"); } set { SetColumnValue("BranchId", value); } }
        public string Reserved { get { return GetColumnValue<string>("Reserved"); } set { SetColumnValue("Reserved", value); } }
        public string CreatedBy { get { return GetColumnValue<string>("CreatedBy"); } set { SetColumnValue("CreatedBy", value); } }
        public string ModifiedBy { get { return GetColumnValue<string>("ModifiedBy"); } set { SetColumnValue("ModifiedBy", value); } }
        /// <summary>
        /// This is text such as "3-2" for company 3's second quote: the company id, then one more
        /// than that company's quote count, as Identifier.GetSaleIdentifier builds it.
        /// </summary>
        public string Identifier { get { return GetColumnValue<string>("Identifier"); } set { SetColumnValue("Identifier", value); } }
    }

    /// <summary>
    /// Only quotes have a list class; this document defines no list class for SaleItem or
    /// SaleService.
    /// </summary>
    public class SaleCollection : ActiveList<Sale, SaleCollection> { }

    /// <summary>
    /// A stock item's line of a quote.
    /// </summary>
    public class SaleItem : ActiveRecord<SaleItem>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("SaleItem", "SaleItemId");

        public SaleItem() : base(Schema) { }

        /// <summary>
        /// This links the line to its quote, so it takes the SaleId of a Sale that has already been
        /// saved.
        /// </summary>
        public int SaleId { get { return GetColumnValue<int>("SaleId"); } set { SetColumnValue("SaleId", value); } }
        public int ItemId { get { return GetColumnValue<int>("ItemId"); } set { SetColumnValue("ItemId", value); } }
        public int Quantity { get { return GetColumnValue<int>("Quantity"); } set { SetColumnValue("Quantity", value); } }
        /// <summary>
        /// A stock item line carries both Cost and Price, both nullable, while a service line has
        /// Price alone.
        /// </summary>
        public decimal? Cost { get { return GetColumnValue<decimal?>("Cost"); } set { SetColumnValue("Cost", value); } }
        public decimal? Price { get { return GetColumnValue<decimal?>("Price"); } set { SetColumnValue("Price", value); } }
        public string DiscountPercent { get { return GetColumnValue<string>("DiscountPercent"); } set { SetColumnValue("DiscountPercent", value); } }
    }

    /// <summary>
    /// A service's line of a quote.
    /// </summary>
    public class SaleService : ActiveRecord<SaleService>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("SaleService", "SaleServiceId");

        public SaleService() : base(Schema) { }

        /// <summary>
        /// This links the service line to its quote, as SaleItem.SaleId does.
        /// </summary>
        public int SaleId { get { return GetColumnValue<int>("SaleId"); } set { SetColumnValue("SaleId", value); } }
        public int ServiceId { get { return GetColumnValue<int>("ServiceId"); } set { SetColumnValue("ServiceId", value); } }
        public int Quantity { get { return GetColumnValue<int>("Quantity"); } set { SetColumnValue("Quantity", value); } }
        public decimal? Price { get { return GetColumnValue<decimal?>("Price"); } set { SetColumnValue("Price", value); } }
        public string DiscountPercent { get { return GetColumnValue<string>("DiscountPercent"); } set { SetColumnValue("DiscountPercent", value); } }
    }
}
