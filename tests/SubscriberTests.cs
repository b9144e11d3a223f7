/*
 * Wires a RemoteSubscriber in UDP mode to an InternalManager and on to a BusinessCalculator, then
 * sends two multicast ticks. Only the one with message code 101 should reach instrument page 2 of
 * the store.
 */
using System.Net;
using System.Net.Sockets;
using Business.Calculator;
using Business.Interface;
using Business.Manager;
using Remote.Subscriber;
using Xunit;

namespace Tests
{
	public class SubscriberTests
	{
		[Fact]
		public void MulticastTicksReachTheStoreThroughTheInternalManager()
		{
			TestWorker worker = new TestWorker();
			RemoteSubscriberConstants constants = RemoteSubscriberConstants.Instance;
			constants.DistributorType = "UDP";
			constants.UDP_PORT = 9998;
			constants.LocalIp = "127.0.0.1";
			InternalManager router = new InternalManager(worker);
			BusinessCalculator calculator = new BusinessCalculator(worker);
			RemoteSubscriber subscriber = new RemoteSubscriber(worker);
			// Initialize runs before the publish delegates are attached and before either part
			// starts.
			router.Initialize();
			((IBridge)subscriber).Publish = router.Subscribe;
			router.PublishData2Cal = calculator.Subscribe;
			router.Start();
			subscriber.Start();
			try
			{
				// Datagrams sent before the subscriber joins the group would be lost, so the test
				// waits for the connected log line.
				TestWorker.WaitFor(() => worker.Lines.Contains("MIS Connected."));
				Socket feed = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				feed.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, IPAddress.Loopback.GetAddressBytes());
				IPEndPoint group = new IPEndPoint(IPAddress.Parse(constants.MulticastIp), constants.UDP_PORT);
				feed.SendTo(MISFeed.Program.Record("2002,1,1,49,50,2000,98000", 102), group);
				feed.SendTo(MISFeed.Program.Record("2001,1,1,51,50,1000,51000", MISFeed.Program.TICK_MESSAGE_CODE), group);
				Business.Store.InstrumentPage page = (Business.Store.InstrumentPage)worker.Store.GetInstrumentPage(2);
				TestWorker.WaitFor(() => page.Count > 0);
				Assert.Equal(1, page.Count);
			}
			finally
			{
				subscriber.Dispose();
				router.Dispose();
				// The singleton is returned to TCP so later tests in the process see the usual
				// distributor.
				constants.DistributorType = "TCP";
			}
		}
	}
}
