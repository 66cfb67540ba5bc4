using SubSonic;

namespace Bralafen.DAL
{
    /// <summary>
    /// A photo of a stock item: its file lies in the item's folder under uploadRoot.
    /// </summary>
    public class Photo : ActiveRecord<Photo>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("Photo", "PhotoId");

        public Photo() : base(Schema) { }

        public int ItemId { get { return GetColumnValue<int>("ItemId"); } }
        public string Filename { get { return GetColumnValue<string>("Filename"); } }
        public string Path { get { return GetColumnValue<string>("Path"); } }
    }

    public class PhotoCollection : ActiveList<Photo, PhotoCollection> { }

    /// <summary>
    /// A photo of a service: its file lies in the service's folder under uploadRoot.
    /// </summary>
    public class PhotoService : ActiveRecord<PhotoService>
    {
        public static readonly TableSchema.Table Schema = new TableSchema.Table("PhotoService", "PhotoServiceId");

        public PhotoService() : base(Schema) { }

        public int ServiceId { get { return GetColumnValue<int>("ServiceId"); } }
        public string Filename { get { return GetColumnValue<string>("Filename"); } }
        public string Path { get { return GetColumnValue<string>("Path"); } }
    }

    public class PhotoServiceCollection : ActiveList<PhotoService, PhotoServiceCollection> { }
}
