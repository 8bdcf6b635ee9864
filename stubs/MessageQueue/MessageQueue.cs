// Stand-in for the MSMQ queue (System.Messaging.MessageQueue) that the service broker sends its requests to:
// MSMQ can't be had here. A queue is a folder; each message sent is one JSON file in it, named by the time
// it was sent and its label, which the background processors (programs outside this repository) would take.
using System;
using System.IO;
using Newtonsoft.Json;

namespace Stubs.MessageQueue
{
    public class MessageQueue
    {
        private readonly string _path;

        public MessageQueue(string path)
        {
            _path = path;
        }

        public string Path
        {
            get { return _path; }
        }

        /// <summary>
        /// Writes the message to the queue folder (creating it when missing) and returns the file's name.
        /// </summary>
        public string Send(object body, string label)
        {
            Directory.CreateDirectory(_path);

            var fileName = System.IO.Path.Combine(_path, string.Format("{0:yyyyMMddHHmmssfffffff}-{1}-{2:N}.json", DateTime.UtcNow, label, Guid.NewGuid()));

            File.WriteAllText(fileName, JsonConvert.SerializeObject(new { Label = label, SentTime = DateTime.UtcNow, Body = body }, Formatting.Indented));

            return fileName;
        }
    }
}
