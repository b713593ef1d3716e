// A stand-in for the local voice assistant, which this machine lacks: it listens where the app's
// VoiceChannel connects, prints what the app sends and sends the lines of its standard input.
// Usage: dotnet run --project stubs/VoiceAssistant [key]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace VoiceAssistant
{
    static class Program
    {
        const int Port = 8346;
        const byte Flag = 0x37;
        const byte TypeString = 1;

        static void Main(string[] args)
        {
            ICryptoTransform encryptor = null;
            if (args.Length > 0)
            {
                // AES, 256-bit key = SHA-256 of the UTF-8 key, ECB, PKCS7
                var aes = Aes.Create();
                aes.Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(args[0]));
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.PKCS7;
                encryptor = aes.CreateEncryptor();
            }

            var listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Console.Error.WriteLine("voice assistant stand-in: waiting for the app on 127.0.0.1:{0}", Port);
            var client = listener.AcceptTcpClient();
            listener.Stop();
            Console.Error.WriteLine("app connected; lines typed here are sent to it");
            var stream = client.GetStream();

            new Thread(() => PrintPackages(stream)) { IsBackground = true }.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The app drops a package without content, and what is cached with it.
                if (line.Length == 0)
                    continue;
                byte[] content = Encoding.UTF8.GetBytes(line);
                if (encryptor != null)
                    content = encryptor.TransformFinalBlock(content, 0, content.Length);

                // header: flag, type, encrypt, reserve, Int32 content length (little-endian)
                var package = new MemoryStream();
                var writer = new BinaryWriter(package);
                writer.Write(new byte[] { Flag, TypeString, (byte)(encryptor != null ? 1 : 0), 0 });
                writer.Write(content.Length);
                writer.Write(content);
                stream.Write(package.ToArray(), 0, (int)package.Length);
            }
            client.Close();
        }

        static void PrintPackages(NetworkStream stream)
        {
            try
            {
                var reader = new BinaryReader(stream);
                while (true)
                {
                    byte[] header = reader.ReadBytes(4);
                    if (header.Length < 4)
                        break;
                    int length = reader.ReadInt32();
                    Console.WriteLine(Encoding.UTF8.GetString(reader.ReadBytes(length)));
                }
            }
            catch (IOException)
            {
            }
            Console.Error.WriteLine("the app closed the connection");
        }
    }
}
