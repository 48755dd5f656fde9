using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using DiagnostMessage;

namespace ECG
{
	/// <summary>
	/// Pairs a position in the record with a code string.
	/// </summary>
	public struct MassiveMetka
	{
		public int posMetka;
		public string sKod;
	};
    /// <summary>
    /// Keeps a sliding window of the last 15 beats, builds a 200-point waveform from it and
    /// compares that with the stored diagnosis base.
    /// </summary>
    internal class ExpertRR
    {
        private const int RegimNormalCourse = 3;
        private const int RegimReview = 5;

        private PatientData.PatientData patData;

        // для бОльшей скорости храним данные последних RR-комплексов в массивах
        // расчет р-зисов пойдет только, если нет нулевых элементов в массиве
        private double[] massiveWidthRR = new double[15];
		/// <summary>
		/// Index 14 holds the newest beat; each accepted beat shifts every array one place towards
		/// index 0.
		/// </summary>
		private double[] massiveIntervRR = new double[15];
		private int[] massiveCurrentPoint = new int[15];
		private double[] evklid = new double[15];

		private double widthRRpointsPrev1;
		private double IntervRRpointsPrev1;
		private double widthRRpointsPrev2;
		private double IntervRRpointsPrev2;
		private double[] expert_dat = new double[200];
		private double[] ecg_base = new double[200];
		/// <summary>
		/// Index of the strongest distance value in slots 5..9; the waveform reads slots coord-5 to
		/// coord+4, so it must stay within 5..10.
		/// </summary>
		private int coord = 7;
		private int bak_coord = 7;
		private List<int> listException; // коллекция списков исключенных комплексов

        /* добавил чуток лишнего, массивы промежуточных результатов поиска в локальную
         * область */
        private double R_cor;
		public int expert_flag;
        private double max;
        /// <summary>
        /// A peak must reach twice the running base level to count.
        /// </summary>
        private double sensit = 2;
        private double baseV;
        private double angle;
		Int32 Widhtparent, Heightparent; //размеры основной формы
		private string sFileNm; // имя файла с записью
		private bool fFormExpWork;
		private FormTextExpert formExp; // окно заключения по текущей находке
		private string resultAnalises;
		private int rsultClosing = 0;
        public double dResCompare { get; private set; } // результат сравнения
		private basaExpert basaexp;
		public sfw sfwCurrentFind { get; private set;} // резалт поиска совпадений в экспертной больнице
		// проверка на ложное срабатываение экспертной системы (на пиках с R<50)
		// тренируем экспертную систему по нескольку комплексов подряд
		private int nCntRRComplex = 0;
		private int nPrevRRComplex = 0;
		public basaExpert bsExpertForReport { get; private set;}
		private int nReserved;
		private double current_x_var;
		private double current_y_var;
		private double sumProduct;

        public ExpertRR(object patdata, List<int> lexcept)
        {
            patData = (PatientData.PatientData) patdata;
            rsultClosing = 0;
            listException = lexcept;
            basaexp = new basaExpert();
        }
        public void InitStartExpert()
        {
            for (int i = 0; i < 15; i++)
            {
                massiveWidthRR[i] = massiveIntervRR[i] = 0;
                massiveCurrentPoint[i] = 0;
                evklid[i] = 0;
            }
            for (int i=0; i < 200; i++)
            {
                expert_dat[i] = ecg_base[i] = 0;
            }
			widthRRpointsPrev1 = IntervRRpointsPrev1 = 0;
			widthRRpointsPrev2 = IntervRRpointsPrev2 = 0;
			expert_flag = 0;
			baseV = angle = 0;
			max = 0;
			coord = 7;
			bak_coord = 7;
			dResCompare = 0;
			nCntRRComplex = 0;
			nPrevRRComplex = 0;

		}

		/// <summary>
		/// Resets state, takes the parent folder name of the record file as its report name, and
		/// loads the base if it exists; a failed load is logged and the empty base is kept.
		/// </summary>
		public void InitExpertRR(Int32 x, Int32 y, string sFileName, float[] heightchan, int RegimShow)
		{
			InitStartExpert();
			Stream str = null;
			Widhtparent = x; Heightparent = y;
			int n = sFileName.LastIndexOfAny(new char[] {'\\', '/'});
			// Needs at least two path separators (backslash or slash), otherwise Substring throws.
			sFileNm = sFileName.Substring(0, n);
			n = sFileNm.LastIndexOfAny(new char[] {'\\', '/'});
			sFileNm = sFileNm.Substring(n+1); // получили имя файла для отчетов, описаний
			sfwCurrentFind = new sfw(); // выделяем память под результат поиска
			bsExpertForReport = new basaExpert(); // выделяем память под хранение диагнозов для отчета
			if (File.Exists(SettingApp.WorkDirectory + "ExpertDat.ecs"))
			{
				try
				{
					str = File.OpenRead(SettingApp.WorkDirectory + "ExpertDat.ecs");
					BinaryFormatter bf = new BinaryFormatter();
					basaexp = (basaExpert)bf.Deserialize(str);
					str.Close();
				}
				catch (Exception exc)
				{
					if (str != null)
					{
						str.Close();
					}
					DiagnosticLog.WriteEntry(exc.Message + "\n\r" + exc.StackTrace,
						System.Diagnostics.EventLogEntryType.Error);
				}
			}

		}

        /// <summary>
        /// Excludes the marked beat together with the one before it and the two after it.
        /// </summary>
        void formExp_ExceptPoint(object sender, FormTextExpert.ExceptPointEventArgs e)
        {
            listException.Add(e.nNumberRRexcept -1);
            listException.Add(e.nNumberRRexcept);
            listException.Add(e.nNumberRRexcept + 1);
            listException.Add(e.nNumberRRexcept + 2);
        }

		void TransCloseReason(object sender, FormTextExpert.ClosingFormEventArgs e)
		{
			rsultClosing = e.resultAnalis;
			resultAnalises = e.TextAnalis;
			fFormExpWork = false;

		}

		public string textAnalises { get {	return resultAnalises; } } // вернем описание результатов
		// код закрытия окна заключения: 0 окно открыто, 1 закрыто без выбора, 2, 4, 5 как в StateSystemExpert
		public int resultClosing { get { return rsultClosing; } }

		/// <summary>
		/// Opens the conclusion window for the current finding over the beats of the compared
		/// window (slots 2..14), numbered as in patData.PositionRRcomlexes; a window still open
		/// from the previous finding is closed first.
		/// </summary>
		public void ShowFormTextExpert()
		{
			if (fFormExpWork)
			{
				formExp.Close();
			}
			List<int> lNumbers = new List<int>();
			List<int> lPositions = new List<int>();
			for (int i = 2; i < 15; i++)
			{
				int n = patData.PositionRRcomlexes.IndexOf(massiveCurrentPoint[i]);
				if (n >= 0)
				{
					lNumbers.Add(n);
					lPositions.Add(massiveCurrentPoint[i]);
				}
			}
			formExp = new FormTextExpert(sfwCurrentFind.sTxt, lNumbers.ToArray(), lPositions.ToArray());
			formExp.ExceptPoint += formExp_ExceptPoint;
			formExp.ClosingForm += TransCloseReason;
			// в правый нижний угол окна просмотра
			formExp.Location = new System.Drawing.Point(Math.Max(0, Widhtparent - formExp.Width),
				Math.Max(0, Heightparent - formExp.Height));
			rsultClosing = 0;
			fFormExpWork = true;
			formExp.Show();
		}

        /// <summary>
        /// Slots 2, 7 and 14 mark the start, the centre and the end of the compared window.
        /// </summary>
        public int posBeg { get { return massiveCurrentPoint[2];}}
        public int posEvkl7 { get { return massiveCurrentPoint[7];}}
        public int posEnd { get { return massiveCurrentPoint[14];}}

        public int GetCurrentPosExpert() // для отображения индикатора R на панели графика
        {
            return massiveCurrentPoint[0];
        }
		public double[] Expert_Dat{get {return expert_dat;}}

		public int indexBaseStop { get; set;} // для определения записи при удалении
		// к-во записей в базе
		public int nRecords { get {return basaexp.AllRecords;}}

		/// <summary>
		/// Returns false and leaves ecgBase untouched when the index is past the end; a negative
		/// index is passed on to the base.
		/// </summary>
		public bool GetCurrentData(int index, ref double[] ecgBase)
		{
			if (basaexp.AllRecords > 0)
			{
				if (index < basaexp.AllRecords)
				{
					ecgBase = basaexp.GetDataExpertBase(index);
					return true;
				}
			}
			return false;
		}


		public bool GetDiagnosObject(int index, ref sfw sftw)
		{
			if (basaexp.AllRecords > 0)
			{
				if (index < basaexp.AllRecords)
				{
					sftw = basaexp.GetObjectExpertBase(index);
					return true;
				}
			}
			return false;
		}

		public void AddNewRecordInBase(string sContent, string snameDoctor, string sKod)
		{
			Stream str = null;
			try
			{
				sfw sfwD = new sfw(expert_dat.Length);
				// Copies the values so later waveforms do not change the stored entry.
				sfwD.dat = expert_dat.Select(element => element).ToArray();
				sfwD.sTxt = sContent;
				sfwD.sDoctor = snameDoctor;
				sfwD.sKod = sKod; // внутренний код для идентификации записи пациента
				basaexp.AddData(sfwD);
				// OpenWrite does not truncate, so a shorter base leaves old bytes after the new
				// data.
				str = File.OpenWrite(SettingApp.WorkDirectory + "ExpertDat.ecs");
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(str, basaexp);
				str.Close();
			}
			catch (Exception exc)
			{
				if (str != null)
				{
					str.Close();
				}
				DiagnosticLog.WriteEntry(exc.Message + "\n\r" + exc.StackTrace,
					System.Diagnostics.EventLogEntryType.Error);
				MessageBox.Show(exc.Message + "\n\r" + exc.StackTrace);
			}
		}
		public void RaplaceRecordInBase(string sContent, string snameDoctor, string sKod)
		{
			// Uses the index set by the last match; PushDataToExpert resets it to -1 on every
			// call, and then nothing is removed and the record is only added.
			if (indexBaseStop >= 0)
				basaexp.deleteCurrentRecord(indexBaseStop);
			AddNewRecordInBase(sContent, snameDoctor, sKod);
		}

		/// <summary>
		/// Returns 0 for nothing found, 1 for a match, 2 for no match, 3 for a new report entry,
		/// and 5 in review mode.
		/// </summary>
		public int PushDataToExpert(double IntervalRR, double widthRR, int nCurrentPoint, 
			int RegimReport)
		{
			int expm_cnt = 0;
			indexBaseStop = -1;
			try
			{
				IntervRRpointsPrev2 = IntervRRpointsPrev1;
				// Intervals at or below 1/20 s of samples count as missing, for example 25 points
				// at 500 samples per second.
				if (IntervalRR > patData.nPointInSecond/20)
				{
					IntervRRpointsPrev1 = IntervalRR;
				}
				else
				{
					IntervRRpointsPrev1 = 0;
				}
				nCntRRComplex +=1;
				if (widthRRpointsPrev1 > 0) {widthRRpointsPrev2 = widthRRpointsPrev1;}
				// Adds one so a width stays non-zero and marks the slot as filled.
				if (widthRR > 0) {widthRRpointsPrev1 = widthRR+1;}
				// Nothing moves until two valid widths and two valid intervals have been seen.
				if ((widthRRpointsPrev2 != 0) && (IntervRRpointsPrev2 != 0))
				{

					for (int i=0; i < 14; i++)
					{
						evklid[i] = evklid[i+1];
						massiveWidthRR[i] = massiveWidthRR[i+1];
						massiveIntervRR[i] = massiveIntervRR[i+1];
						massiveCurrentPoint[i] = massiveCurrentPoint[i+1];
					}
					max = 0;
					for (int i=5; i < 10; i++)
					{
						if (evklid[i] > max) 
						{
							max = evklid[i];
							bak_coord = coord;
							coord = i;
						}
					}
					for (int i=0; i < 200; i++)
					{
						// Alternates blocks of 10 points: even blocks take phase from the
						// interval, odd blocks from the width; every 20 points move to the next
						// beat.
						if ((i/10)%2 == 0)
						{
							if (massiveIntervRR[coord+ i/20 -5] >= 0)
							{
								max = Math.PI*0.5*Math.Sqrt(massiveIntervRR[coord+ i/20 -5]+1)*0.5;
							}
							else
							{
								max = Math.PI*0.5;
							}
						}
						else
							if (massiveWidthRR[coord+ i/20 -5] > 0)
							{
								max = Math.PI*0.7*Math.Sqrt(massiveWidthRR[coord+ i/20 -5]+1);
							}
							else
							{
								max = 0;
							}
						// The first sine is a window that takes both ends to zero, so values lie
						// within -100..100.
						expert_dat[i] = 100*Math.Sin(Math.PI*i/200)*Math.Sin(max + Math.PI*i/10);
					}
					if  (((evklid[7] > evklid[6]) && (evklid[7] > evklid[8]*0.8) && 
						(evklid[7] >= baseV*sensit)&& (evklid[7] > 5) && 
						((nCntRRComplex-nPrevRRComplex)>2)) || (expert_flag == 1))
					{
						nPrevRRComplex = nCntRRComplex;
						if (RegimReport == RegimReview)
						{
							expm_cnt = 5;
						} else
						{
							// Comparison runs only after the whole window has been filled.
							if (massiveIntervRR[0] != 0)
							{
								int numbResOperation = ecg_expert();
								if (numbResOperation > 0) // нашли в базе совпадения
								{
									expm_cnt = 1;
									// ЗАПОМИНАЕМ В ОБЪЕКТЕ ИНФОРМАЦИЮ, 
									//ПОВТОРЕНИЕ ЧАСТИ КОДА, но исправить не смог :( Хз почему днявол
									sfw sftwNew = new sfw();
									if (GetDiagnosObject(numbResOperation - 1, ref sftwNew))
									{
										sftwNew.dat[0] = massiveCurrentPoint[7];
										sftwNew.dat[1] = dResCompare;
									}
									sfwCurrentFind = sftwNew;
									if (RegimReport == RegimNormalCourse && expert_flag == 0)
									{
										// если стоим в обычном режиме, и если эту R ТОЧКУ ЭКСП. СИСТ.
										// НАШЛА САМОСТОЯТЕЛЬНО, ТО ДОБАВЛЯЕМ В ЭТОТ ОТЧЕТ.
										bsExpertForReport.AddData(sftwNew);
										// меняем регим перерасчета диагнозов
										expm_cnt = 3;
									}
									else
									{
										//формируем индекс для выдачи в экспертную сист-у в листвьюхе
										// диалоговой формы.
										indexBaseStop = numbResOperation -1;
									}
								}
								else // не нашли совпадений
								{
									sfw sfwD = new sfw(expert_dat.Length);
									sfwD.dat[0] = massiveCurrentPoint[7]; // точка слияния данных
									sfwD.sTxt = "Нет совпадения с базой."; // то ли что нужно в дальность
									sfwD.dat[1] = 0;
									sfwCurrentFind = sfwD;
									if (RegimReport == RegimNormalCourse && expert_flag == 0)
									{
										// если стоим в обычном режиме, и если эту R ТОЧКУ ЭКСП. СИСТ.
										// НАШЛА САМОСТОЯТЕЛЬНО, ТО ДОБАВЛЯЕМ В ЭТОТ ОТЧЕТ.
										// заполнить структуру sfw если нет диагноза
										bsExpertForReport.AddData(sfwD);
										// меняем регим перерасчета диагнозов
										expm_cnt = 3;
									}
									// A miss returns 2 unless a report entry was added just
									// above.
									if (expm_cnt != 3) expm_cnt = 2;
								}
								expert_flag = 0;
							}
						}

					}
					//Запись каждого R-R интервала, расчитанного на основе полученного ппх-процентиля
					// в базу массимов для последующих вычислений волномерограммы
					if ((IntervRRpointsPrev1 > (patData.nPointInSecond/20)) && 
						(IntervRRpointsPrev2 > (patData.nPointInSecond/20)))
					{
						// Needs intervals above 20 points, otherwise the square root of a negative
						// value gives NaN.
						evklid[14] = 3*(0.5 + Math.Abs(angle -  
							Math.Abs(Math.Atan(widthRRpointsPrev1/
							Math.Sqrt(16*(IntervRRpointsPrev1-20))))))*
							(1 + Math.Abs(Math.Sqrt(16*(IntervRRpointsPrev1-20))  - 
							Math.Sqrt(16*(IntervRRpointsPrev2-20)))); // Расчет текущего параметра Эвклида
						angle = Math.Abs(Math.Atan(widthRRpointsPrev1/
							Math.Sqrt(16*(IntervRRpointsPrev1-20)))); // Запись для следующего R-R
					}
					// Running average weighting the old base level 15/16, so one peak moves it
					// little.
					baseV = (baseV*15+evklid[14])/16; //Расчет базового уровня
					massiveWidthRR[14] = widthRRpointsPrev1;
					massiveIntervRR[14] = IntervRRpointsPrev1;
					massiveCurrentPoint[14] = nCurrentPoint;
				}

			}
			catch (Exception exe )
			{
				throw new SystemException("Сбой экспертной системы.", exe);
			}

			return expm_cnt;
		}

		/// <summary>
		/// Returns the best base index plus one when the score is at least 80 percent, else 0; on
		/// equal scores the later record wins.
		/// </summary>
		private int ecg_expert()
		{
			int cnt;
			int l;
			double _i_;
			int fi = 0;
			int fi_r = 0;

			try
			{
				_i_ = -1.1;
				int nCntDiagnoseInBase = basaexp.AllRecords;
				if (nCntDiagnoseInBase > 0)
				{
					// ищем, с чем сравнивать в базе дианозов
					for (cnt=0; cnt < nCntDiagnoseInBase; cnt++)
					{
						if (basaexp.AllRecords > 0)
						{
							if (cnt < basaexp.AllRecords)
							{
								ecg_base = basaexp.GetDataExpertBase(cnt);
							}
						}
						R_cor = optic_filter();
						double my_i = R_cor*200000;
						double my_l = _i_*200000;
						if  (my_i >= my_l)
						{
							fi = cnt;
							_i_ = R_cor;
						}
					}
					l = (int)(_i_*100);
					dResCompare = _i_*100; // процент сравнения.
					if (l >= 80)
					{
						fi_r = fi + 1;
					} else
					{
						fi_r = 0;
					}
				}
			}
			catch (Exception exe )
			{
				throw new SystemException("Сбой экспертной системы.", exe);
			}

			return fi_r;
		}
		/// <summary>
		/// the funcion has the target to find similary in the local areas and to find max
		/// similary in the current point
		/// </summary>
		/// <returns></returns>
		private double optic_filter()
		{	
			int localcount;
			double resfil = 0;
			try
			{
				sumProduct = this.current_x_var = this.current_y_var = 0;
				for (localcount = 0;localcount < 200;localcount++)
				{
					current_x_var = expert_dat[localcount];
					current_y_var = ecg_base[localcount];
					sumProduct += (this.current_x_var*this.current_y_var);
				}
				if (sumProduct > 0)
				{
					// Square root of the dot product scaled by 709 and capped below 1; a negative
					// or zero product counts as no likeness.
					resfil = Math.Sqrt(sumProduct)/709.0; 
					if (resfil > 0.9999)
					{resfil = 0.9999;}
				}
				else
				{
					resfil = 0;
				}
			}
			catch (Exception exe )
			{
				throw new SystemException("Сбой экспертной системы.", exe);
			}

			return resfil;

		}
	}
}
