using System.Windows.Controls;

namespace HolterExecute
{
    /// <summary>
    /// Данные одного фрагмента ЭКГ для отчета: панель и холст рисунка, границы фрагмента в точках
    /// записи и отсчеты каналов.
    /// </summary>
    public class dataForDrawECG
    {
        public StackPanel stpan;
        public Canvas canvas1;
        public int startPocket;
        public int endPocket;
        public double[][] dRealData;
        private int numChannels;

        public dataForDrawECG(int numChannels, int startPocket, int endPocket)
        {
            this.numChannels = numChannels;
            this.startPocket = startPocket;
            this.endPocket = endPocket;
        }

        /// <summary>
        /// Выделяет буферы каналов под фрагмент от startPocket до endPocket.
        /// </summary>
        public void initbuf()
        {
            dRealData = new double[numChannels][];
            for (int i = 0; i < numChannels; i++)
                dRealData[i] = new double[endPocket - startPocket];
        }
    }
}
