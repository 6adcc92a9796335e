/*
 * Holds a session's protocol settings, audiometer settings and free-text comment, and round-trips
 * them through XML bytes; Deserialize never throws and falls back to an empty instance.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Valmetix.DataStructures
{
    public class SessionMetaData
    {
        public ProtocolSettings settings;
        public AudiometerSettings audiosettings;

        public string sessionComment;

        public byte[] Serialize()
        {
            byte[] data;
            XmlSerializer xs = new XmlSerializer(typeof(SessionMetaData));
            using (MemoryStream ms = new MemoryStream())
            {
                xs.Serialize(ms, this);
                data = ms.ToArray();
            }
            return data;
        }

        public static SessionMetaData Deserialize(byte[] data)
        {
            SessionMetaData ret;
            try
            {
                XmlSerializer xs = new XmlSerializer(typeof(SessionMetaData));
                // DTDs are refused and no resolver is set, so the bytes cannot pull in external
                // entities.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(new MemoryStream(data), readerSettings))
                {
                    ret = (SessionMetaData)xs.Deserialize(reader);
                }
                // The XML reader normalises line breaks to \n, so they are turned back into the
                // platform's newline.
                ret.sessionComment = ret.sessionComment?.Replace("\n", Environment.NewLine);
            }
            catch
            {
                // Malformed, non-matching or null data all end here with default fields.
                ret = new SessionMetaData();
            }

            return ret;
        }
    }
}
