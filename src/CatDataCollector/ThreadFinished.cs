namespace CatDataCollector
{
    /// <summary>
    /// Told on the UI thread when a worker of the form has finished.
    /// </summary>
    public delegate void PopulateThreadFinished();

    public delegate void ReferenceThreadFinished();

    public delegate void ExportThreadFinished();
}
