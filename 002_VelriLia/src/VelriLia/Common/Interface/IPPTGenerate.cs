/*
 * Declares generation of a presentation from an sid, path and template, returning the download
 * result, plus event and JSON-string variants. It also declares stopping a generation, forwarding
 * client events, and checking, starting, stopping or choosing a worker service.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using VelriLia.Common.Entity;

namespace VelriLia.Common.Interface;

public interface IPPTGenerate
{
    /// <summary>
    /// Both the progress callback and the cancellation token may be omitted.
    /// </summary>
    Task<PptDownloadResult> GeneratePptAsync(string sid, string path, string template, Action<int> OnProgressChanged = null, CancellationToken cancellationToken = default(CancellationToken));

    Task StopGeneratePpt(string sid, string pptId = "");

    Task PluginClientEvent(string sid, string eventName, string payload);

    Task<bool> CheckPPTWorkerService();

    void StartPPTWorkerService();

    void StopPPTWorkerService();

    void SetPPTWorker(string id);

    Task<PptDownloadResult> GeneratePptEvent(string sid, string path, string template, Action<int> OnProgressChanged = null);

    Task<PptDownloadResult> GeneratePptByComponent(string jsonString);
}
