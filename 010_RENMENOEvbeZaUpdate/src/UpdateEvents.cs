namespace RENMENO.EvbeZa.Update
{
    /// <summary>
    /// Events reported to the update service (availability checked, download started, succeeded, failed).
    /// </summary>
    public enum UpdateEvents
    {
        AvalChkIstl,
        UpdDwldStr,
        UpdDwldOk,
        DownloadNok
    }
}
