/*
 * Keeps a TCP connection to a peer on the loopback address and exchanges framed UTF-8 text with
 * it. StartChannel connects and arms an asynchronous read. TcpReadCallback adds each read to a
 * cache, cuts whole frames from it, unpacks them through ChannelPackage, raises ChannelMessage and
 * re-arms the read. SendMessage reconnects on demand and writes one frame synchronously. When the
 * read path finds a disconnect, it sets State to Disconnect, closes the client and raises
 * ChannelStateChange.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using Evritra.Voice.XmlyCommon;

namespace Evritra.Voice.XmlyModel.Channel
{
    public enum ChannelState
    {
        Disconnect = 0,
        Connecting,
        Connectted
    };

    public class VoiceChannel
    {
        /// <summary>
        /// Raised from the read callback, so handlers run on the thread that completes the
        /// asynchronous read, not the caller's.
        /// </summary>
        public event EventHandler<string> ChannelMessage;
        public event EventHandler<ChannelState> ChannelStateChange;

        public const int VODVOICE_CHANNEL_PORT = 8346;
        private TcpClient _tcpClient;

        public const int READ_BUFFER_SIZE = 4096;
        /// <summary>
        /// _readBuffer takes each raw read. _readCache keeps bytes across reads until a full frame
        /// is present, since TCP may split or merge frames.
        /// </summary>
        private byte[] _readBuffer = new byte[READ_BUFFER_SIZE];
        private List<byte> _readCache = new List<byte>();

        public const Byte FLAG_ASSIST = 0x36;
        public const Byte FLAG_APP = 0x37;

        private ChannelState _channelState;


        public VoiceChannel()
        {
            this._channelState = ChannelState.Disconnect;
        }

        ~VoiceChannel()
        {
        }

        public ChannelState State { get { return this._channelState; } }

        /// <summary>
        /// Reuses an existing client and connects only when it is not connected. Any exception is
        /// swallowed and reported as false, with State unchanged.
        /// </summary>
        public bool StartChannel()
        {
            try
            {
                if (this._tcpClient == null)
                {
                    this._tcpClient = new TcpClient();
                }
                if (this._tcpClient.Connected == false)
                {
                    this._tcpClient.Connect(IPAddress.Loopback, VODVOICE_CHANNEL_PORT);
                }

                if (this._tcpClient.Connected)
                {
                    this._channelState = ChannelState.Connectted;
                    if (this.ChannelStateChange != null)
                        this.ChannelStateChange(this, ChannelState.Connectted);
                    // The read is armed after the state event, so handlers see Connectted before
                    // any ChannelMessage.
                    this._tcpClient.GetStream().BeginRead(this._readBuffer, 0, READ_BUFFER_SIZE, TcpReadCallback, null);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Leaves State untouched; the read callback sets Disconnect and raises the event itself.
        /// Nulling the client makes the next StartChannel build a fresh TcpClient, because a closed
        /// one cannot connect again.
        /// </summary>
        public void StopChannel()
        {
            if (this._tcpClient != null)
            {
                this._tcpClient.Close();
                this._tcpClient = null;
            }
            Logger.Instance.Info("VoiceChannel", "StopSocket", "end");
        }

        public bool SendMessage(string message)
        {
            CheckChannel();

            try
            {
                if (this._tcpClient != null && this._tcpClient.Connected)
                {
                    var bytes = Encoding.UTF8.GetBytes(message);
                    // Type 1 and encrypt 0, so outgoing messages are never encrypted, whatever key
                    // EncryptHelper holds.
                    var data = ChannelPackage.PackageBuffer(1, 0, FLAG_APP, bytes, bytes.Length);
                    this._tcpClient.GetStream().Write(data, 0, data.Length);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("VoiceChannel", "SendMessage", ex.Message);

                return false;
            }
            return false;
        }

        private void TcpReadCallback(IAsyncResult ar)
        {
            try
            {
                if (!_tcpClient.Connected)
                {
                    Logger.Instance.Warn("VoiceChannel", "TcpReadCallback", "disconnectted");
                    return;
                }
                
                var stream = _tcpClient.GetStream();
                if (stream == null)
                {
                    Logger.Instance.Warn("VoiceChannel", "TcpReadCallback", "NetworkStream is null");
                    return;
                }
                int length = stream.EndRead(ar);

                Logger.Instance.Debug("VoiceChannel", "TcpReadCallback", "Recv TCP data {0}", length);

                // A read of 0 bytes means the peer closed the connection.
                if (length <= 0)
                {
                    Logger.Instance.Info("VoiceChannel", "TcpReadCallback", "remote tcp close");
                    this._channelState = ChannelState.Disconnect;
                    this.StopChannel();
                    this.ChannelStateChange?.Invoke(this, this._channelState);
                    return;
                }

                _readCache.AddRange(_readBuffer.Take(length));
                // A valid frame has contentLength > 0, so it is at least HeaderSize + 1 bytes. For
                // example, 20 cached bytes holding a 13-byte frame and 7 bytes of the next yield
                // one message and keep the 7 bytes.
                while (_readCache.Count > ChannelPackage.HeaderSize)
                {
                    byte[] hdrBuf = new byte[ChannelPackage.HeaderSize];
                    _readCache.CopyTo(0, hdrBuf, 0, hdrBuf.Length);
                    ChannelPackageHeader header = ChannelPackage.GetHeader(hdrBuf);

                    // A wrong flag or a non-positive length means the cache does not start on a
                    // frame. The whole cache is dropped rather than searched for the next header.
                    if (header.flag != FLAG_APP || header.contentLength <= 0)
                    {
                        Logger.Instance.Error("VoiceChannel", "TcpReadCallback", "can't found header in cache");
                        _readCache.Clear();
                        break;
                    }

                    // The frame is not complete yet; its bytes stay cached for the next read.
                    if (_readCache.Count < ChannelPackage.HeaderSize + header.contentLength)
                    {
                        break;
                    }

                    byte[] buf = new byte[ChannelPackage.HeaderSize + header.contentLength];
                    _readCache.CopyTo(0, buf, 0, buf.Length);
                    _readCache.RemoveRange(0, buf.Length);

                    byte[] content = ChannelPackage.UnpackageBuffer(header, buf);
                    if (content == null)
                    {
                        Logger.Instance.Error("VoiceChannel", "TcpReadCallback", "Unpackage Error");
                        _readCache.Clear();
                        break;
                    }

                    if (this.ChannelMessage != null)
                    {
                        var line = UTF8Encoding.UTF8.GetString(content, 0, content.Length);
                        this.ChannelMessage(this, line);
                    }
                }

                // Every return above skips this call, which ends reception until StartChannel runs
                // again.
                stream.BeginRead(this._readBuffer, 0, READ_BUFFER_SIZE, TcpReadCallback, null);
            }
            catch (Exception ex)
            {
                Logger.Instance.Warn("VoiceChannel", "TcpReadCallback", "Exception {0}", ex.Message);
                this._channelState = ChannelState.Disconnect;
                this.StopChannel();
                if (this.ChannelStateChange != null)
                    this.ChannelStateChange(this, this._channelState);
            }
        }

        private bool CheckChannel()
        {
            if (this._tcpClient != null && (this._tcpClient.Connected))
                return true;
            return this.StartChannel();
        }
    }
}
