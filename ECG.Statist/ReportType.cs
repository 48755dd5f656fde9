namespace ECG
{
    /// <summary>
    /// Which reports FormSelectOptions asks for and what goes into them: the full report with its
    /// year, base and sending-point sections, the report by pathology types, and whether only the
    /// sending points and pathologies marked in the lists are used. ReportOptions saves and loads
    /// the flags as "True"/"False".
    /// </summary>
    public class ReportType
    {
        public bool NeedFullReport { get; set; }
        public bool NeedPathologiesReport { get; set; }
        public bool NeedPathologiesSummary { get; set; }
        public bool NeedByYears { get; set; }
        public bool NeedByBases { get; set; }
        public bool NeedByLocations { get; set; }
        public bool UseLocationsInList { get; set; }
        public bool UsePathologiesInList { get; set; }
    }
}
