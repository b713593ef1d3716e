// The app's side of the channel to the voice assistant: prints each state change and message,
// and sends each line of standard input. Usage: dotnet run --project examples/VoiceChannelExample [key]
using System;
using Evritra.Voice.XmlyModel.Channel;

namespace VoiceChannelExample
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length > 0)
                EncryptHelper.Instance.SetKey(args[0]);

            var channel = new VoiceChannel();
            channel.ChannelStateChange += (sender, state) => Console.WriteLine("state: {0}", state);
            channel.ChannelMessage += (sender, message) => Console.WriteLine("message: {0}", message);

            if (!channel.StartChannel())
            {
                Console.WriteLine("No voice assistant listens on 127.0.0.1:{0}", VoiceChannel.VODVOICE_CHANNEL_PORT);
                return 1;
            }

            string line;
            while ((line = Console.ReadLine()) != null)
                channel.SendMessage(line);

            channel.StopChannel();
            return 0;
        }
    }
}
