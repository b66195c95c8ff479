namespace Solnolia.Controls.ViewClasses.ExternalDataReferences.ItemView.DataModels
{
    /// <summary>
    /// Tab icon index (BaseDataModel.TabIconIndex) of the tag database models.
    /// </summary>
    public static class DataModelType
    {
        public const int TagDb = 0;
    }
}
