using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;
using NormeTra.UaClient;
using Xunit;

// OPC UA discovery and sessions through NormeTra.UaBase ApplicationInstance and NormeTra.UaClient Discovery/Session; the servers come from UaServers.xml (discovery stand-in).
public class UaClientTests
{
    const string Url = "opc.tcp://plc01:4840";

    static ApplicationInstance StartApplication()
    {
        var app = new ApplicationInstance { NoAutoStartService = true };
        app.Start(null, null);
        return app;
    }

    [Fact] // NormeTra.UaBase: without a user session the start goes on without a licence and without its dialog
    public void StartNonInteractiveGoesOnWithoutLicence()
    {
        var app = new ApplicationInstance { NoAutoStartService = true };
        object called = null;
        app.Start(state => called = state, "done");
        Assert.Equal("done", called);
        Assert.True(app.IsStarted);
        Assert.Equal(ApplicationType.Client, app.ApplicationType);
        Assert.NotNull(app.DefaultEndpointConfiguration);
    }

    [Fact] // the endpoint text that Solnolia.JVWorkspaceModel stores finds the endpoint again in a later discovery, as JetControls matches it
    public void DiscoveredEndpointIsFoundAgainByItsText()
    {
        using (var discovery = new Discovery(StartApplication()))
        {
            Assert.Equal("Test Server", discovery.FindServers(Url).Single().ApplicationName.Text);
            string stored = discovery.GetEndpoints(Url).Last().ToString();
            var found = discovery.GetEndpoints(Url).Where(e => e.ToString().Equals(stored, StringComparison.OrdinalIgnoreCase)).ToList();
            Assert.Equal(MessageSecurityMode.SignAndEncrypt, Assert.Single(found).SecurityMode);
            var error = Assert.Throws<StatusException>(() => discovery.GetEndpoints("opc.tcp://unknown:4840"));
            Assert.Equal(StatusCodes.BadCommunicationError, error.StatusCode.Code);
        }
    }

    [Fact] // connecting ends in the licence refusal and the session is disconnected again
    public void ConnectEndsInLicenceRefusal()
    {
        var app = StartApplication();
        EndpointDescription endpoint;
        using (var discovery = new Discovery(app))
        {
            endpoint = discovery.GetEndpoints(Url).First(e => e.SecurityMode == MessageSecurityMode.None);
        }
        using (var session = new Session(app) { UseDnsNameAndPortFromDiscoveryUrl = true })
        {
            var statuses = new List<ServerConnectionStatus>();
            session.ConnectionStatusUpdate += (s, e) => statuses.Add(e.Status);
            Assert.Throws<ApplicationLicenseException>(() => session.Connect(endpoint));
            Assert.Equal(new[] { ServerConnectionStatus.Connecting, ServerConnectionStatus.Disconnected }, statuses.ToArray());
            Assert.Equal(ServerConnectionStatus.Disconnected, session.ConnectionStatus);
        }
    }
}
