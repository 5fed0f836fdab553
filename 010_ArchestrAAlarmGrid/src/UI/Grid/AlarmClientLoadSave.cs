/*
 * Reads and writes a version header at the start of saved grid data. Save writes the marker -1
 * followed by the current version. Load reads the first Int32, and when it is -1 it returns the
 * UInt32 that follows. Otherwise it treats the data as older unversioned data: it seeks back so
 * the caller rereads from that same position, and returns 99.
 */
using System;
using ArchestrA.Visualization.GraphicLibraryPublic;


namespace ArchestrA.AlarmGrid.UI.Grid
{
    public class AlarmClientLoadSave
    {
        internal static uint LATEST_SERIALIZATION_VERSION = 104;

        public static uint Load(IBinaryReader binReaderFENTEVEX)
        {
            // 99 is returned for a null reader, for unversioned data, and when an exception is
            // caught.
            uint loadVersion = 99;

            try
            {
                if (null != binReaderFENTEVEX)
                {
                    // Seeking back needs IBinaryReader2; a reader without it throws on this cast,
                    // which is logged and 99 is returned.
                    long currentStreamPosition = ((IBinaryReader2)binReaderFENTEVEX).GetCurrentStreamPosition();
                    Int32 key = binReaderFENTEVEX.ReadInt32();
                    if (-1 == key)
                    {
                        loadVersion = binReaderFENTEVEX.ReadUInt32();
                    }
                    else
                    {
                        ((IBinaryReader2)binReaderFENTEVEX).SeekStream(currentStreamPosition);
                        // For example, data starting with 5 is rewound and gives 99, while data
                        // starting with -1, 104 gives 104.
                        loadVersion = 99;
                    }
                }
            }
            catch (Exception exceptionObj)
            {
                ArchestrA.AlarmGrid.UI.Shared.Util.MessageUtil.LogTraceMessage("Load(IBinaryReader binReaderFENTEVEX) AlarmClientLoadSave error:"
                    + exceptionObj.Message);
            }

            return loadVersion;
        }

        public static void Save(IBinaryWriter binWriterFENTEVEX)
        {
            if (null != binWriterFENTEVEX)
            {
                binWriterFENTEVEX.Write(-1);
                binWriterFENTEVEX.Write(LATEST_SERIALIZATION_VERSION);
            }
        }
    }
}
