namespace TABLE
{
    /// <summary>
    /// How long a loaded asset bundle object is kept: Global keeps it for the whole run.
    /// </summary>
    public enum SaveFlag
    {
        Global,
    }
}
