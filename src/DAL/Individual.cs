/*
 * Maps the Individual table, which holds a supplier company's clients, onto a record whose
 * properties read and write columns by name. A list class holds many rows, and a controller fills
 * that list from a query. Each client points at its company through LegalEntityId.
 */
using SubSonic;

namespace Bralafen.DAL
{
    /// <summary>
    /// A client of one supplier company.
    /// </summary>
    public class Individual : ActiveRecord<Individual>
    {
        /// <summary>
        /// The table name and its primary key column. The constructor hands this to the base
        /// record, and IndividualId reads the same key column.
        /// </summary>
        public static readonly TableSchema.Table Schema = new TableSchema.Table("Individual", "IndividualId");

        public Individual() : base(Schema) { }

        /// <summary>
        /// This property has no setter because the key is not assigned here but comes from the
        /// table, so it has no value until the record is loaded or saved.
        /// </summary>
        public int IndividualId { get { return GetColumnValue<int>("IndividualId"); } }
        public int LegalEntityId { get { return GetColumnValue<int>("LegalEntityId"); } set { SetColumnValue("LegalEntityId", value); } }
        public string Firstname { get { return GetColumnValue<string>("Firstname"); } set { SetColumnValue("Firstname", value); } }
        public string Email { get { return GetColumnValue<string>("Email"); } set { SetColumnValue("Email", value); } }
        public string ContactNumber { get { return GetColumnValue<string>("ContactNumber"); } set { SetColumnValue("ContactNumber", value); } }
        public string CreatedBy { get { return GetColumnValue<string>("CreatedBy"); } set { SetColumnValue("CreatedBy", value); } }
        /// <summary>
        /// This is text such as "3-2": the company id, then one more than that company's client
        /// count, as Identifier.GetIndividualIdentifier builds it.
        /// </summary>
        public string Identifier { get { return GetColumnValue<string>("Identifier"); } set { SetColumnValue("Identifier", value); } }
    }

    public class IndividualCollection : ActiveList<Individual, IndividualCollection> { }

    public class IndividualController
    {
        /// <summary>
        /// Each call builds a fresh collection, so every call reads the table again.
        /// </summary>
        public IndividualCollection FetchByQuery(Query qry) { return new IndividualCollection().Load(qry); }
    }
}
