namespace HolterExecute
{
    /// <summary>
    /// Строка таблицы Эксперта в отчете: вид аномалии и число эпизодов.
    /// </summary>
    public class expertEpisode
    {
        public string stext;
        public int nepisode;

        public expertEpisode(string stext, int nepisode)
        {
            this.stext = stext;
            this.nepisode = nepisode;
        }
    }
}
