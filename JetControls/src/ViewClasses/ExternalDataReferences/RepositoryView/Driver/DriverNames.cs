namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.RepositoryView.Driver
{
    /// <summary>
    /// Tab icon index (BaseDataModel.TabIconIndex) of the OPC UA models, next to DataModelType.TagDb.
    /// </summary>
    public static class DriverNames
    {
        public const int OPCUA = 1;
    }
}
