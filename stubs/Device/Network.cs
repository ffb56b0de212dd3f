// Stand-in for the device's network: only this machine is reachable. A request to any other host goes to a closed local
// port (so it fails as offline) and is printed as an outside effect ("network: METHOD URL -> offline").
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using Microsoft.Maui.StandIn;

static class OfflineNetwork
{
    public static void Install()
    {
        var offline = new WebProxy("http://127.0.0.1:9", true, new[] { @"127\.0\.0\.1", "localhost" });
        HttpClient.DefaultProxy = offline;
        WebRequest.DefaultWebProxy = offline;
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start" && e.Value?.GetType().GetProperty("Request")?.GetValue(e.Value) is HttpRequestMessage r && !r.RequestUri.IsLoopback)
                        Host.Record($"network: {r.Method} {r.RequestUri} -> offline");
                }));
        }));
    }

    sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> next;
        public Observer(Action<T> next) { this.next = next; }
        public void OnNext(T value) => next(value);
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }
}
