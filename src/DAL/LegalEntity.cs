/*
 * Maps the LegalEntity table, which holds the supplier companies, as a read-only record. None of
 * its properties has a setter, so this code loads companies through the controller's query but
 * never edits them.
 */
using SubSonic;

namespace Bralafen.DAL
{
    /// <summary>
    /// A supplier company, which receives the enquiries for its items and services.
    /// </summary>
    public class LegalEntity : ActiveRecord<LegalEntity>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("LegalEntity", "LegalEntityId");

        public LegalEntity() : base(Schema) { }

        public int LegalEntityId { get { return GetColumnValue<int>("LegalEntityId"); } }
        public string ContactEmail { get { return GetColumnValue<string>("ContactEmail"); } }
    }

    public class LegalEntityCollection : ActiveList<LegalEntity, LegalEntityCollection> { }

    public class LegalEntityController
    {
        /// <summary>
        /// Each call builds a fresh collection and reads the table again.
        /// </summary>
        public LegalEntityCollection FetchByQuery(Query qry) { return new LegalEntityCollection().Load(qry); }
    }
}
