namespace ECG {
  /// <summary>
  /// Частоты дискретизации (Гц), от которых считаются делители фильтров высоких частот.
  /// </summary>
  public enum RasparadayECGFOR {
	Fd_2000 = 2000,
	Fd_4000 = 4000
  }
}
