namespace PatientData
{
    /// <summary>
    /// Участок артефакта в записи: начальная точка и длина в отсчётах.
    /// </summary>
    public class PointArtefact
    {
        public int startpoint;
        public int length;

        public PointArtefact(int startpoint, int length)
        {
            this.startpoint = startpoint;
            this.length = length;
        }
    }
}
