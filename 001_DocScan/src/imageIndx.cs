namespace DocScan
{
    /// <summary>
    /// Positions of the batch tree's icons in TreeImageList.
    /// </summary>
    public enum imageIndx
    {
        BatchDefinition,
        DocumentDefinition,
        Uncategorized,
        SavedDocument,
        Page
    }
}
