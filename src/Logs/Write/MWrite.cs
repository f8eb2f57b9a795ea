/*
 * Message types for the write queue: MWrite carries text to append to the open file, MOpen the
 * name of the next file and the pattern of the older files to purge.
 */
using LibLog.Abstract;

namespace LibLog.Logs.Write
{
    [Abstract.Message(EWrite.WRITE)]
    public class MWrite : CMessage<EWrite>
    {
        public string Write { get; set; }
    }

    [Abstract.Message(EWrite.OPEN)]
    public class MOpen : CMessage<EWrite>
    {
        public string Filename { get; set; }

        public string FileFormat { get; set; }
    }
}
