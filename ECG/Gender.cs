namespace ECG {
  /// <summary>
  /// Пол пациента: индекс в списке «Муж», «Жен» окна чтения карты памяти.
  /// </summary>
  enum Gender {
	Male = 0,
	Female = 1
  }
}
