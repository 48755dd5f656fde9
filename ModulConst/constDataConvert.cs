/*
 * Defines constants shared across the application: error and success codes, packet, decoder and
 * device type codes, input buffer sizes, channel counts, the .pat header size and the help file
 * path. Only constants are declared here, so no state is held and no call order applies.
 */
using System.Windows.Forms;
using ModulConst;

namespace ModulConst
{
    public class constDataConvert
    {
        /// <summary>
        /// Error codes are distinct nonzero values, so any result other than OK signals a failure.
        /// </summary>
        public const int ERROR_POINT_NULL = 1;
        public const int ERROR_CREATE_THREAD_FILE = 2;
        public const int ERROR_CREATE_FILETEMP = 3;
        public const int ERR_OPEN_COM = 4;
        public const int ERROR_OPEN_GSMPRI = 5;
        public const int ERR_LINE_TON = 8;


        public const int OK = 0;

        public const int TYPE_POCKET_EEG = 1;
        public const int TYPE_POCKET_ECG = 2;
        public const int TYPE_POCKET_EEG_U = 3;
        public const int TYPE_POCKET_TCG = 4;
        public const int TYPE_POCKET_EEG_EP = 5;
        public const int TYPE_POCKET_TCG_OLD = 6;

        public const int TYPE_DECODER_TTG_A = 0;
        public const int TYPE_DECODER_TTG_U = 1;
        public const int TYPE_DECODER_TTG_R = 2;

        public const int Device_Expert = 11;
        public const int Device_Expert_EP = 15;
        public const int Device_Expert_24 = 16;
        public const int Device_Expert_U = 12;
        public const int Device_DeCard = 13;
        public const int Device_Holter3 = 17;
        public const int Device_TeleCard = 14;

        public const int NumberPaketInBufferInp = 8000;
        public const int sizePaketInp = 9;

        public const int MAX_CHANELLS = 40;


        /// <summary>
        /// Twelve ECG leads, matching the twelve lead values of ConstPat.chan.
        /// </summary>
        public const int REAL_CHANNELS_ECG = 12;
        public const int HOLTER3_CHANNELS_ECG = 3;
        public const int INP_CHANNELS_ECG = 8;

        // смещения для генерации файла патологии
        public const int nSizeHead = 516;   // размер стандартного заголовка .pat файла

        // типы приложений, для которых предназначены файлы
        public const int AplicationForDevice = 14;

        // файл помощи
        public const string sFileHelp = @".\telecard_tt.chm";

    }
}
