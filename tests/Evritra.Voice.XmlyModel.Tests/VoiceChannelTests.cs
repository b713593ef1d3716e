/*
 * Plays the voice assistant against a real VoiceChannel on the loopback port. Each test listens,
 * lets the channel connect, then writes or reads framed packages on the accepted stream. Handlers
 * added in the constructor queue channel events into blocking collections, and Next waits up to
 * five seconds for each event. Dispose stops the channel and the listener and clears the key,
 * because every test shares the port and EncryptHelper.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Evritra.Voice.XmlyModel.Channel;
using Xunit;

namespace Evritra.Voice.XmlyModel.Tests
{
    // The test acts as the voice assistant, listening where the channel connects.
    public class VoiceChannelTests : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        private readonly VoiceChannel _channel = new VoiceChannel();
        private readonly BlockingCollection<string> _messages = new BlockingCollection<string>();
        private readonly BlockingCollection<ChannelState> _states = new BlockingCollection<ChannelState>();
        private TcpListener _listener;

        public VoiceChannelTests()
        {
            _channel.ChannelMessage += (sender, text) => _messages.Add(text);
            _channel.ChannelStateChange += (sender, state) => _states.Add(state);
        }

        public void Dispose()
        {
            _channel.StopChannel();
            _listener?.Stop();
            EncryptHelper.Instance.SetKey(null);
        }

        private void Listen()
        {
            _listener = new TcpListener(IPAddress.Loopback, VoiceChannel.VODVOICE_CHANNEL_PORT);
            _listener.Start();
        }

        private NetworkStream Accept()
        {
            // The accept waits with a timeout, so a channel that never connects fails the test
            // instead of hanging it. The read timeout does the same for reads.
            var accept = _listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(Timeout), "the channel did not connect");
            accept.Result.ReceiveTimeout = (int)Timeout.TotalMilliseconds;
            return accept.Result.GetStream();
        }

        private NetworkStream Connect()
        {
            Listen();
            // Listen has to come first, because StartChannel returns false when nothing listens on
            // the port.
            Assert.True(_channel.StartChannel());
            return Accept();
        }

        private static byte[] Package(string text, byte encrypt = 0)
        {
            var content = Encoding.UTF8.GetBytes(text);
            return ChannelPackage.PackageBuffer(1, encrypt, VoiceChannel.FLAG_APP, content, content.Length);
        }

        private static T Next<T>(BlockingCollection<T> events)
        {
            T item;
            Assert.True(events.TryTake(out item, Timeout), "no event in time");
            return item;
        }

        [Fact]
        public void StartChannelFailsWithoutAssistantAndConnectsToIt()
        {
            Assert.False(new VoiceChannel().StartChannel());

            Connect();
            Assert.Equal(ChannelState.Connectted, Next(_states));
            Assert.Equal(ChannelState.Connectted, _channel.State);
        }

        [Fact]
        public void SendMessageConnectsByItselfAndWritesHeaderAndUtf8Text()
        {
            // With no listener, SendMessage fails. Once the port listens, the same call connects
            // on its own and sends, and the test reads the package after Accept.
            Assert.False(_channel.SendMessage("nobody listens"));
            Listen();
            const string text = "播放 新闻";
            Assert.True(_channel.SendMessage(text));
            var reader = new BinaryReader(Accept());

            var expected = Encoding.UTF8.GetBytes(text);
            // The text is sent unencrypted: flag, type 1, encrypt 0 and reserve 0, then the UTF-8
            // byte count, which for this text differs from its character count.
            Assert.Equal(new byte[] { 0x37, 1, 0, 0 }, reader.ReadBytes(4));
            Assert.Equal(expected.Length, reader.ReadInt32());
            Assert.Equal(expected, reader.ReadBytes(expected.Length));
            Assert.Equal(ChannelState.Connectted, _channel.State);
        }

        [Fact]
        public void PackagesArriveInOrderWhetherJoinedOrSplitAndDecryptedAndForeignOnesAreDropped()
        {
            var assistant = Connect();

            // Two packages in a single write must still give two messages, in order.
            var two = Package("first").Concat(Package("second")).ToArray();
            assistant.Write(two, 0, two.Length);
            Assert.Equal("first", Next(_messages));
            Assert.Equal("second", Next(_messages));

            var split = Package("third, split");
            // The first 10 bytes hold the 8-byte header and two content bytes, so no message may
            // appear until the rest arrives.
            assistant.Write(split, 0, 10);
            Assert.False(_messages.TryTake(out _, 200));
            assistant.Write(split, 10, split.Length - 10);
            Assert.Equal("third, split", Next(_messages));

            var foreign = Package("foreign");
            // A package flagged FLAG_ASSIST is dropped, and so is the package that follows it in
            // the same write, so no message arrives within 200 ms.
            foreign[0] = VoiceChannel.FLAG_ASSIST;
            var dropped = foreign.Concat(Package("dropped with it")).ToArray();
            assistant.Write(dropped, 0, dropped.Length);
            Assert.False(_messages.TryTake(out _, 200));

            // Setting the key on the shared helper lets Package encrypt and the channel decrypt
            // with the same key.
            EncryptHelper.Instance.SetKey("secret");
            var encrypted = Package("加密", 1);
            assistant.Write(encrypted, 0, encrypted.Length);
            Assert.Equal("加密", Next(_messages));
        }

        [Fact]
        public void AssistantClosingDisconnectsTheChannel()
        {
            var assistant = Connect();
            Assert.Equal(ChannelState.Connectted, Next(_states));

            // Closing the assistant's side must move the channel to Disconnect, both as an event
            // and in State.
            assistant.Close();
            Assert.Equal(ChannelState.Disconnect, Next(_states));
            Assert.Equal(ChannelState.Disconnect, _channel.State);
        }
    }
}
