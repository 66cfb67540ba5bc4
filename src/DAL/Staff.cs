using SubSonic;

namespace Bralafen.DAL
{
    /// <summary>
    /// A staff member; the one named "website" records the enquiries from the Internet.
    /// </summary>
    public class Staff : ActiveRecord<Staff>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("Staff", "StaffId");

        public Staff() : base(Schema) { }

        public int StaffId { get { return GetColumnValue<int>("StaffId"); } }
        public string Username { get { return GetColumnValue<string>("Username"); } }
    }

    public class StaffCollection : ActiveList<Staff, StaffCollection> { }
}
