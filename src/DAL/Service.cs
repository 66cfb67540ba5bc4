/*
 * Maps the Service table, which holds a company's services, as a read-only record. A list class
 * and a controller load many services from a query. The service page loads a single one by the id
 * in its address.
 */
using SubSonic;

namespace Bralafen.DAL
{
    /// <summary>
    /// A service that a supplier company offers.
    /// </summary>
    public class Service : ActiveRecord<Service>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("Service", "ServiceId");

        public Service() : base(Schema) { }
        /// <summary>
        /// The service page passes the query string's "ID" text straight in as serviceId.
        /// </summary>
        public Service(object serviceId) : this() { LoadByKey(serviceId); }

        public int ServiceId { get { return GetColumnValue<int>("ServiceId"); } }
        public int LegalEntityId { get { return GetColumnValue<int>("LegalEntityId"); } }
        public string Name { get { return GetColumnValue<string>("Name"); } }
        public decimal? Price { get { return GetColumnValue<decimal?>("Price"); } }
        /// <summary>
        /// The special price replaces Price only while it is above zero and today lies between
        /// SpecialStart and SpecialEnd; ShopItemPage.Show makes that choice. For example, with
        /// Price 100 and SpecialPrice 80, the page shows R 80 inside that window and R 100 outside
        /// it.
        /// </summary>
        public decimal? SpecialPrice { get { return GetColumnValue<decimal?>("SpecialPrice"); } }
        public System.DateTime? SpecialStart { get { return GetColumnValue<System.DateTime?>("SpecialStart"); } }
        public System.DateTime? SpecialEnd { get { return GetColumnValue<System.DateTime?>("SpecialEnd"); } }
    }

    public class ServiceCollection : ActiveList<Service, ServiceCollection> { }

    public class ServiceController
    {
        public ServiceCollection FetchByQuery(Query qry) { return new ServiceCollection().Load(qry); }
    }
}
