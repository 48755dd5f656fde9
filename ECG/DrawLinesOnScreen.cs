using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ECG {
    /// <summary>
    /// Рисование линий ЭКГ, сетки и подписей каналов на экране.
    /// </summary>
    static internal class DrawLinesOnScreen {
        #region Поля

        /// <summary>
        /// коэфф. перевода из мкВ в мм
        /// </summary>
        private static float factorVert;

        /// <summary>
        /// коэфф. перевода из пикселей в мс
        /// </summary>
        private static float factorHoriz;

        /// <summary>
        /// перевод из милиметров на экране в пиксели 
        /// </summary>
        private static float vertPx_mmDisp;

        /// <summary>
        /// массив экранных точек для заданной ЭКГ
        /// </summary>
        private static PointF[] point;

        /// <summary>
        /// массив экранных точек для тени ЭКГ
        /// </summary>
        private static PointF[] point1;

        /// <summary>
        /// перо для тени линий ЭКГ
        /// </summary>
        private static Pen LinePenShadow1;

        /// <summary>
        /// перо для линий ЭКГ
        /// </summary>
        private static Pen LinePen1;

        /// <summary>
        /// перо для тени линий ЭКГ в альтернативном режиме
        /// </summary>
        private static Pen LinePenShadow2;

        /// <summary>
        /// перо для линий ЭКГ в альтернативном режиме
        /// </summary>
        private static Pen LinePen2;

        /// <summary>
        /// перо для рисования вертикальных линий слева от нумерации каналов
        /// </summary>
        private static Pen pP;

        /// <summary>
        /// кисть для закрашивания только что записанных QRS
        /// </summary>
        static private SolidBrush brushGray;

        /// <summary>
        /// фоновая линейная кисть для левой панели
        /// </summary>
        static private LinearGradientBrush lbrush;

        /// <summary>
        /// цвет рамки левой панели
        /// </summary>
        private static Color clrTextScreen;

        /// <summary>
        /// цвет фона экрана
        /// </summary>
        private static Color clrBackGround;

        /// <summary>
        /// цвет названий каналов
        /// </summary>
        private static Color clrForeChannels;

        /// <summary>
        /// размер панели рисования в пикселях
        /// </summary>
        private static int versize_px, horsize_px;

        /// <summary>
        /// находимся ли в альтернативном режиме вывода
        /// </summary>
        private static bool flAlternativeColorLine;

        /// <summary>
        /// ширина учасока слева от Grid в пикселах, в которой выводим первоначальные буквы каналов
        /// </summary>
        private static int nLeftPanelWidht = 45;

        /// <summary>
        /// высота обсолютной шкалы в пикселах
        /// </summary>
        public static int heightLineTimeECG = 20;

        /// <summary>
        /// экстремумы ампитуд каналов в данном фрагменте 
        /// </summary>
        public static double[] PointMax = new double[14], PointMin = new double[14],
                              PointCenter = new double[14];

        /// <summary>
        /// в какой точке проявились экстремумы каналов (максимум и минимум)
        /// </summary>
        static private int[] PosMax = new int[14], PosMin = new int[14];
        public static int nRegimHeightChannel;
        #endregion
        #region Свойства

        /// <summary>
        /// размер экрана по вертикали
        /// </summary>
        public static int VertSizeScreenInPix {
            get {
                return versize_px;
            }

            set {
                versize_px = value;
            }
        }

        /// <summary>
        /// размер экрана по горезонтали
        /// </summary>
        public static int HorizSizeScreenInPix {
            get {
                return horsize_px;
            }

            set {
                horsize_px = value;
            }
        }

        /// <summary>
        /// перевод из милиметров на экране в пиксели 
        /// </summary>
        public static float vertPx_in_mmDisp {
            set {
                vertPx_mmDisp = value;
            }

            get {
                return vertPx_mmDisp;
            }
        }

        /// <summary>
        /// коэфф. перевода из мкВ в мм
        /// </summary>
        public static float factorVertDisp {
            set {
                factorVert = value;
            }

            get {
                return factorVert;
            }
        }

        /// <summary>
        /// коэфф. перевода из пикселей в мс
        /// </summary>
        public static float factorHorzDisp {
            set {
                factorHoriz = value;
            }

            get {
                return factorHoriz;
            }
        }

        /// <summary>
        /// Ширина участка слева от Grid в пикселах, в которой выводим первоначальные буквы каналов
        /// </summary>
        public static int LeftPanelWidht {
            get {
                return nLeftPanelWidht;
            }
        }
        #endregion


        #region Методы
        /// <summary>
        /// Инициализация
        /// </summary>
        public static void DrawLinesOnScreenInit() {
            SettingApp.setcolor.Reload();
            LinePenShadow1 = new Pen(SettingApp.setcolor.LineShadow, 2);
            LinePen1 = new Pen(SettingApp.setcolor.Line, 1);
            flAlternativeColorLine = false;
            if (SettingApp.set.ColorShema == 0) {
                brushGray = new SolidBrush(Color.LightGray);
            }
            else {
                brushGray = new SolidBrush(Color.DarkGray);
            }
            pP = new Pen(SettingApp.setcolor.Line, 2);
            clrTextScreen = SettingApp.setcolor.TextScreen;
            clrBackGround = SettingApp.setcolor.BackGround;
            clrForeChannels = SettingApp.setcolor.ChannelForeColor;
        }
        /// <summary>
        /// альтернативный цвет для линий
        /// </summary>
        public static void SetAlternativeColorLine(Color cLine, Color cLineShadow, bool flag) {
            LinePenShadow2 = new Pen(cLineShadow, 2);
            LinePen2 = new Pen(cLine, 1);
            flAlternativeColorLine = flag;
        }

        /// <summary>
        /// установить отступы по вертикали синим линиям
        /// </summary>
        /// <param name="nBegPoint">номер 1-ой точки на экране</param>
        /// <param name="nEndPoint">Номер последней точки на экране</param>
        /// <param name="nChannels">Число выводимых каналов</param>
        /// <param name="BufRealDataFragm">Буфер с данными для вывода запрошенного фрагмента</param>
        /// <param name="fHeightChannels">высоты участков для каждого канала</param>
        /// <param name="scaleY">Масштаб по вертикали отображения текущего фрагмента</param>
        /// <param name="nAmplif">коэффициент усиления данных для отображения</param>
        /// <param name="factorVert">масштаб перевода мкВ в пиксели</param>
        /// <param name="HeightPage">высота окна рисования</param>
        /// <param name="MaxHightAllChannels">чувствительность усилителя</param>
        /// <param name="regim">режим задания высот</param>
        public static void SetHeightChannels(int nBegPoint, int nEndPoint, int nChannels, float[] BufRealDataFragm, ref float[] fHeightChannels,
                                                        float scaleY, ref float nAmplif, float factorVert, int HeightPage, double MaxHightAllChannels, int regim) {
            // Each sample row holds nChannels values plus one extra slot, so sample j of channel i
            // sits at j * (nChannels + 1) + i.
            double y;
            float ydisp = 0;
            float HightMin, HightMax = 0, Hight;
            bool flagZoom = false;
            nRegimHeightChannel = regim;

            // Only the first nChannels entries of the 14-slot extremum arrays are reset; slots
            // past nChannels keep values from an earlier call.
            for(int i = 0; i < nChannels; i++) {
                PointMax[i] = 0;
                PointMin[i] = 0;
            }
            try {
                int nstart = 0;
                for(int i = 0; i < nChannels; i++) {
                    double y_sum = 0;
                    int npFragm = 0;
                    nstart = nBegPoint * (nChannels + 1) + i;
                    // The minimum is seeded from the first sample, while the maximum starts at 0
                    // from the reset above, so a channel that stays negative reports PointMax = 0.
                    PointMin[i] = BufRealDataFragm[nstart] / factorVert;
                    // нахождение максимума и минимума амплитуд, в котором проявились при данном (overgroundScale) масштабе
                    for(int j = nBegPoint; j < nEndPoint; j++) {
                        nstart = j * (nChannels + 1) + i;
                        if(nstart >= BufRealDataFragm.Length)
                            break;
                        y = BufRealDataFragm[nstart] / factorVert;
                        y_sum += y;
                        npFragm++;

                        // With <= a flat peak records its last position in PosMax; the strict >
                        // below records the first position of the minimum.
                        if(PointMax[i] <= y) {
                            PointMax[i] = y;
                            PosMax[i] = j;
                        }

                        if(PointMin[i] > y) {
                            PointMin[i] = y;
                            PosMin[i] = j;
                        }
                    }
                    // If nBegPoint >= nEndPoint, or the first index is already past the buffer,
                    // npFragm stays 0 and PointCenter becomes NaN instead of throwing.
                    PointCenter[i] = y_sum / npFragm;
                }

                // The loop runs once, except that automatic layout in mode 4 can switch to mode 0
                // and continue to rerun it with equal heights.
                while(true) {
                    if(regim == 0) {
                        // выравнивание
                        if(MaxHightAllChannels > 2) {
                            for(int i = 0; i < nChannels; i++) {
                                fHeightChannels[i] = HeightPage * 1.1f * scaleY / nChannels;
                            }
                        }
                        else {
                            for(int i = 0; i < nChannels; i++) {
                                fHeightChannels[i] = HeightPage * 1.14f * scaleY / nChannels;
                            }
                        }
                        // The first six slots are always rescaled, so mode 0 needs fHeightChannels
                        // to have at least six entries, even when nChannels is smaller.
                        fHeightChannels[0] *= 0.7f; fHeightChannels[1] *= 0.7f;
                        fHeightChannels[2] *= 0.7f; fHeightChannels[3] *= 0.7f;
                        fHeightChannels[4] *= 1.1f;
                        fHeightChannels[5] *= 0.4f;
                        return;
                    }
                    // In the other modes each channel is as tall as its peak-to-peak span times
                    // scaleY and nAmplif, so ydisp ends as the total stack height.
                    for(int i = 0; i < nChannels; i++) {
                        Hight = (float)((PointMax[i] - PointMin[i]) * scaleY * nAmplif);
                        // A 10 px floor keeps flat channels from collapsing onto their neighbours.
                        if(Hight < 10) {  //если мало, что б не приближался
                            Hight = 10;
                        }
                        ydisp += Hight;
                        fHeightChannels[i] = Hight;
                        if(HightMax < Hight) {
                            HightMax = Hight;
                        }
                    }

                    if(regim == 2) {// ручная установка высот
                        // Manual mode only shrinks. All heights are scaled by the same k so the
                        // stack fits HeightPage. Example: total 1200 on a 600 px page gives k =
                        // 0.5.
                        if(ydisp > HeightPage) { // сжатие
                            double k = HeightPage / ydisp;
                            ydisp = 0;
                            for(int i = 0; i < nChannels; i++) {
                                fHeightChannels[i] *= (float)k;
                                ydisp += fHeightChannels[i];
                            }

                            // This pass finds the channel whose unscaled span overshoots its
                            // shrunk slot the most. nAmplif is then lowered so that span fits
                            // exactly, and the caller receives the new value through ref.
                            HightMax = HightMin = 0;
                            double NumMax = 0;
                            for(int i = 0; i < nChannels; i++) {
                                if((float)((PointMax[i] - PointMin[i]) * nAmplif) > fHeightChannels[i]) {
                                    HightMax = (float)((PointMax[i] - PointMin[i]) * nAmplif) - fHeightChannels[i];
                                }
                                if(HightMax > HightMin) {
                                    HightMin = HightMax;
                                    NumMax = i;
                                }
                            }
                            if(HightMin > 0) {
                                nAmplif = (float)(fHeightChannels[(int)NumMax] / (PointMax[(int)NumMax] - PointMin[(int)NumMax]));
                            }
                        }
                    }
                    else {
                        // только сжатие
                        float my_zoom = 1;
                        // The compress branch runs only when the stack is taller than HeightPage *
                        // MaxHightAllChannels * scaleY; shorter stacks are left for the stretch
                        // step below.
                        if(ydisp > (float)(HeightPage * MaxHightAllChannels * scaleY)) { // если выше, то сжатие
                            // At scale 1 in mode 4, neighbouring channels are packed by ZoomHeigt
                            // with a minimum gap of collapse pixels, working on a copy. The copy
                            // replaces fHeightChannels only after packing.
                            if(scaleY == 1 && regim == 4) {  // если масштаб 1, и выбрано автомомащтабирование, то скомпануем
                                float collapse = 10;
                                float[] fHeightChannelsPrev = new float[nChannels];
                                flagZoom = true;
                                for(int i = 0; i < nChannels; i++) {
                                    fHeightChannelsPrev[i] = fHeightChannels[i];
                                }
                                ZoomHeigt(ref fHeightChannelsPrev, ref ydisp, collapse, nAmplif, BufRealDataFragm);
                                // The aim is a stack 2% taller than the page. If packing gets
                                // below that, collapse is raised by the shortfall ratio and
                                // packing repeats from the original heights.
                                float yOffsetZoom = HeightPage * 1.02f;

                                if(ydisp < yOffsetZoom) {// значит сжали
                                    int offDeviation = 0;
                                    while(ydisp < yOffsetZoom) {
                                        collapse *= yOffsetZoom / ydisp;

                                        for(int i = 0; i < nChannels; i++) {
                                            fHeightChannelsPrev[i] = fHeightChannels[i];
                                        }
                                        ZoomHeigt(ref fHeightChannelsPrev, ref ydisp, collapse, nAmplif, BufRealDataFragm);
                                        offDeviation++;
                                        // There are at most about 21 packing passes, so a layout
                                        // that never reaches the target cannot spin forever.
                                        if(offDeviation > 20)// чтоб не повисло
                                            break;
                                    }
                                }
                                else {// если не удалили назад
                                    // collapse is still at its first value of 10 on this path, so
                                    // packing did not help. The layout falls back to equal-height
                                    // mode 0 by rerunning the loop.
                                    if(collapse < 10.1) {
                                        regim = 0;
                                        nRegimHeightChannel = regim;
                                        continue;
                                    }
                                }
                                for(int i = 0; i < nChannels; i++) {
                                    fHeightChannels[i] = fHeightChannelsPrev[i];
                                }
                            }
                            else {
                                // Uniform compression to the allowed total. Example: total 1500,
                                // allowed 600 * 2 * 1 = 1200, my_zoom = 0.8.
                                my_zoom = (float)(HeightPage * MaxHightAllChannels * scaleY / ydisp);
                                // Channel 0 keeps its height, so after scaling the total can still
                                // be a little above the allowed value.
                                for(int i = 1; i < nChannels; i++) {// точку 0 не трогаем
                                    fHeightChannels[i] *= my_zoom;
                                }
                            }
                        }
                    }
                    break;
                }

                // Near scale 1, and when ZoomHeigt was not used, a stack shorter than the target
                // is stretched evenly to fill it: 102% of the page in mode 4, otherwise 95%.
                if(scaleY < 1.1 && !flagZoom) {// если масштаб рисунка 1, то растягиваем 
                    float offset;
                    if(regim == 4) {
                        offset = HeightPage * 1.02f;
                    }
                    else {
                        offset = HeightPage * 0.95f;
                    }
                    if(ydisp < offset) {// меньше
                        // In mode 0 ydisp is never accumulated and stays 0, so k becomes infinity
                        // and every height is multiplied by it.
                        float k = offset / ydisp;
                        ydisp = 0;
                        for(int i = 0; i < nChannels; i++) {
                            fHeightChannels[i] *= k;
                            ydisp += fHeightChannels[i];
                        }
                    }
                }
            }
            catch(Exception exp) {
                DiagnostMessage.DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                throw new SystemException("Сбой при определении высоты каналов.", exp);
            }
        }
        /// <summary>
        /// Packs channels downward. Each channel i is sized from how far its peak in the previous
        /// channel's layout comes to channel i-1's trough, keeping at least offset pixels between
        /// traces. hg returns the new total.
        /// </summary>
        static private void ZoomHeigt(ref float[] fHeight, ref float hg, float offset, float nAmplif, float[] BufRealDataFragm) {
            hg = fHeight[0];
            try {
                // The bound is the length of fHeight, which holds one entry per shown channel.
                for(int i = 1; i < fHeight.Length; i++)// раздвижение
                {
                    float hCol = fHeight[i - 1] + (float)
                                        (fHeight[i] - (PointMax[i] - PointMin[i]) * nAmplif);

                    // The stride is the channel count plus one extra column per sample.
                    int pos = PosMax[i] * (fHeight.Length + 1) + i - 1;

                    float mmmm = fHeight[i - 1] - (float)(BufRealDataFragm[pos] * nAmplif / factorVert -
                                                                                PointMin[i - 1] * nAmplif);

                    pos = PosMin[i - 1] * (fHeight.Length + 1) + i;

                    if(hCol - mmmm > offset) {
                        fHeight[i] = fHeight[i] - hCol + mmmm + offset;
                    }

                    float hR = fHeight[i - 1] + fHeight[i] - (float)(BufRealDataFragm[pos] * nAmplif / factorVert -
                                                                                PointMin[i] * nAmplif);

                    if(hR < fHeight[i - 1] + offset) {
                        fHeight[i] += fHeight[i - 1] - hR + offset;
                    }
                    hg += fHeight[i];
                }
            }
            catch(Exception exp) {
                DiagnostMessage.DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                throw new SystemException("Сбой при расстановке каналов.", exp);
            }
        }
        /// <summary>
        /// вычислениe координат линий для заданной ЭКГ
        /// </summary>
        /// <param name="g">графический поток</param>
        /// <param name="rct">прямоугольник рабочей области</param>
        /// <param name="bfData">массив данных ЭКГ из Буфера </param>
        /// <param name="pointInSecond">число точек на 1 сек</param>
        /// <param name="scaleX">масштаб по горизонтали </param>
        /// <param name="fHeightChan">высоты участков для каждого канала</param>
        /// <param name="m_iNumChannels">Число каналов</param>
        /// <param name="fPointNumChannels">первоначальное вертикальное смещение для каждого канала</param>
        /// <param name="nAmplif">коэффициент усиления данных для отображения</param>
        /// <param name="vertScroll">Вертикальный оклндыш</param>
        /// <param name="offsetDataInBuff">Смещение данных в буфере</param>
        /// <param name="PointMin">Синие линии выравммивания амплитуд</param>
        /// <param name="flDispPrintRegion">Является ли определение размеров области печати или нет</param>
        /// <param name="nPointsScreen">Первоначальное число выводимых точек на 1 канал</param>
        /// <param name="nRealChannelDisp">Число выводимых каналов</param>
        public static void FormPointLine(Graphics g, Rectangle rct, float[] bfData, int pointInSecond,
                                    float scaleX, float[] fHeightChan, int m_iNumChannels, ref float[] fPointNumChannels, float nAmplif,
                                                    int vertScroll, int offsetDataInBuff, double[] PointMin, bool flDispPrintRegion, int nPointsScreen, int nRealChannelDisp) {

            // The point arrays are rebuilt on every call and shared by all channels, so each
            // channel overwrites the previous one's coordinates.
            point = new PointF[nPointsScreen];
            point1 = new PointF[nPointsScreen];
            try {

                #region Отмечаем метки асистолии

                float ydisp;

                for(int i = 0; i < nPointsScreen; i++) {
                    // The extra last column of each sample row holds a marker. Values above 3 draw
                    // a red 80 px tick at the bottom, read 42 samples ahead of the visible
                    // position.
                    if(bfData[(offsetDataInBuff + i + 42) * (m_iNumChannels + 1) + m_iNumChannels] > 3) {// метка есть асистолии
                        g.DrawLine(new Pen(Color.Red, 1), rct.X + i * factorHoriz * scaleX, rct.Bottom - 80,
                                                     rct.X + i * factorHoriz * scaleX, rct.Bottom);
                    }
                }
                #endregion

                // Auto and equal-height modes start 7.5 mm below the top; the other modes start 3
                // mm below.
                if(nRegimHeightChannel == 0 || nRegimHeightChannel == 4)
                    ydisp = rct.Y + vertPx_mmDisp * 7.5f;
                else
                    ydisp = rct.Y + vertPx_mmDisp * 3;

                for(int numCh = 0; numCh < nRealChannelDisp; numCh++) {
                    // With the RR energy display on, channels 11 and above add no height, so they
                    // are drawn over the previous band.
                    if(numCh < 11 || !SettingApp.set.flDispEnergyRR)
                        ydisp += fHeightChan[numCh];

                    // In the alternative colour mode, channels 2 to 5 are skipped but their
                    // heights were already added, so the gaps stay.
                    if(flAlternativeColorLine && numCh > 1 && numCh < 6)
                        continue;

                    for(int i = 0; i < nPointsScreen; i++) {
                        point[i].X = i * factorHoriz * scaleX + rct.X;
                        point1[i].X = point[i].X;

                        // Mode 0 centres the trace in its band around the zero level. The other
                        // modes put the channel minimum (PointMin) on the band's lower edge.
                        if(nRegimHeightChannel == 0) {
                            point[i].Y = ydisp - vertScroll - fHeightChan[numCh] / 2;
                            point[i].Y -= bfData[(offsetDataInBuff + i) * (m_iNumChannels + 1) + numCh] / factorVert * nAmplif;
                        }
                        else {
                            point[i].Y = ydisp - vertScroll;
                            point[i].Y -= (bfData[(offsetDataInBuff + i) * (m_iNumChannels + 1) + numCh] / factorVert - (float)PointMin[numCh]) * nAmplif;
                        }

                        // The baseline of the first point is saved per channel. FillNameChannel
                        // places the name and the calibration mark from it.
                        if(i == 0) {
                            if(nRegimHeightChannel == 0)
                                fPointNumChannels[numCh] = ydisp - vertScroll - fHeightChan[numCh] / 2;
                            else
                                fPointNumChannels[numCh] = point[i].Y;
                        }

                        // The shadow array is kept 1 px lower but is not drawn here; the shadow
                        // pen draws over the main points instead.
                        point1[i].Y = point[i].Y + 1;
                    }
                    #region вывод ЭКГ

                    // Drawing the print region uses straight segments with default smoothing,
                    // whatever line-width setting is chosen.
                    if(flDispPrintRegion) {
                        g.SmoothingMode = SmoothingMode.Default;
                        g.DrawLines(LinePen1, point);
                    }
                    else {
                        switch(SettingApp.set.flLineWidht) {
                            case 2:

                                g.SmoothingMode = SmoothingMode.HighQuality;// устанавливаем высокое качество рисования
                                if(!flAlternativeColorLine)
                                    g.DrawCurve(LinePen1, point);
                                else
                                    g.DrawCurve(LinePen2, point);

                                break;

                            case 3:
                                g.SmoothingMode = SmoothingMode.Default; // тонкие линии
                                if(!flAlternativeColorLine)
                                    g.DrawCurve(LinePen1, point);
                                else
                                    g.DrawCurve(LinePen2, point);

                                break;

                            // A thick shadow curve is drawn first, and then the 1 px line is drawn
                            // over it.
                            default:
                                g.SmoothingMode = SmoothingMode.HighQuality;
                                if(!flAlternativeColorLine) {
                                    g.DrawCurve(LinePenShadow1, point);
                                    g.DrawCurve(LinePen1, point);
                                }
                                else {
                                    g.DrawCurve(LinePenShadow2, point);
                                    g.DrawCurve(LinePen2, point);
                                }
                                break;
                        }
                    }
                    #endregion
                }
            }
            catch(Exception exp) {
                DiagnostMessage.DiagnosticLog.WriteEntry(exp.Message + "\n\r" + exp.StackTrace, EventLogEntryType.Error);
                throw new SystemException("Сбой при рисовании линий ЭКГ.", exp);
            }
        }

        /// <summary>
        /// рисование сетки
        /// </summary>
        /// <param name="g">графический поток</param>
        /// <param name="rct">прямоугольник рабочей области</param>
        ///  <param name="pointInSecond">число точек на 1 сек</param>
        /// <param name="precisionScale">Точность масштабаа</param>
        /// <param name="showSecond">Показывать секунды по вертикали</param>
        /// <param name="dtWriteECG">Дата записи ЭКГ</param>
        public static void DrawGrid(Graphics g, Rectangle rct, int pointInSecond, int pBegScreen, int nFistPointOfFragment, int nPointsScreen, float scaleX,
                                                    bool precisionScale, bool showSecond, DateTime dtWriteECG) {
            Pen pn = new Pen(SettingApp.setcolor.Grid, SettingApp.set.WidthGrid);
            int i;
            int seconds = 0;
            // rct is a copy, so moving it past the left label panel does not change the caller's
            // rectangle.
            rct.X += LeftPanelWidht;
            if(SettingApp.set.flDispGrid) {
                try {
                    #region выводим точки и линии полной сетки
                    // grid
                    float y = rct.Y + heightLineTimeECG;

                    // The 5 mm horizontal lines start below the time strip of heightLineTimeECG
                    // pixels.
                    for(; y < rct.Bottom; y += vertPx_in_mmDisp * 5)
                        g.DrawLine(pn, rct.X, y, rct.Right, y);

                    // горизонтальная линия
                    g.DrawLine(new Pen(Color.Black, 2), 0,
                                            rct.Y - 2, rct.Right, rct.Y - 2);

                    int iNum = 0;
                    // f is the sample offset to the next 0.1 s boundary, so vertical lines follow
                    // the recording's time and not the screen edge. pointInSecond must be at least
                    // 10, or the modulo divides by zero.
                    float f = pBegScreen % (pointInSecond / 10);

                    if(f > 0)// обеспечиваем окончание вертикальных линий в конце десятой доли секунды
                        f = pointInSecond / 10 - f;
                    int numSecond = 0;
                    for(i = 0; i < nPointsScreen; i++) {
                        if(i % (pointInSecond / 10) == 0)// линии каждые (1/10) секунду
                        {
                            g.DrawLine(pn, rct.X + (i + f) * factorHorzDisp, rct.Y + heightLineTimeECG,
                        rct.X + (i + f) * factorHorzDisp, rct.Bottom);
                            // черточки
                            g.DrawLine(new Pen(SettingApp.setcolor.ChannelForeColor, 1),
                                rct.X + (i + f) * factorHorzDisp, rct.Y,
                                rct.X + (i + f) * factorHorzDisp, rct.Y + 2 + seconds);
                        }

                        // выводим нумерацию времени секунд относительно начала записи
                        if((int)((i + pBegScreen) / scaleX) % pointInSecond == 0) {
                            // When scaleX is 0.3 or less, only every second second is labelled, so
                            // the labels do not overlap.
                            if(numSecond % 2 == 0 || scaleX > 0.3) {
                                g.DrawLine(new Pen(SettingApp.setcolor.ChannelForeColor, 3), rct.X + i * factorHorzDisp,
                                    rct.Y + seconds, rct.X + i * factorHorzDisp, rct.Y + (5 + seconds));

                                if(showSecond) {
                                    iNum = (int)(nFistPointOfFragment + pBegScreen + i / scaleX) / pointInSecond;
                                    DateTime dtECG;
                                    // One setting adds elapsed seconds to the recording start
                                    // time. The other shows elapsed time since the start as a time
                                    // of day, wrapping every 24 hours.
                                    if(SettingApp.set.flTypeTime) {
                                        dtECG = dtWriteECG.AddSeconds(iNum);
                                    }
                                    else {
                                        dtECG = new DateTime(dtWriteECG.Year, dtWriteECG.Month, dtWriteECG.Day).AddSeconds(iNum);
                                    }

                                    string sTime = string.Format("{0:00}:{1:00}:{2:00}", dtECG.Hour, dtECG.Minute, dtECG.Second);

                                    g.DrawString(sTime,
                                        new Font("Arial", 8, FontStyle.Regular),
                                        new SolidBrush(SettingApp.setcolor.ChannelForeColor),
                                        rct.X + (i + 3) * factorHorzDisp, rct.Y + seconds + 2);
                                }
                            }
                            numSecond++;

                        }
                    }
                    #endregion

                    if(precisionScale) {
                        // cетка мм с двумя секунапазонами (мелкая сетка)
                        for(i = 0; i < rct.Height; i++) {
                            // Fine dots are drawn only on 1 mm rows that are not 5 mm rows. This
                            // needs vertPx_in_mmDisp to be at least 1 and pointInSecond to be at
                            // least 50, or the modulo divides by zero.
                            if(i % ((int)vertPx_in_mmDisp * 5) != 0 &&
                                        i % ((int)vertPx_in_mmDisp) == 0)// нарисуем только линии не входящие в сетку в 5 мм
                            {
                                for(int j = 0; j < nPointsScreen; j++) {
                                    if(j % (pointInSecond / 10) != 0 && j % (pointInSecond / 50) == 0)//вывод мелкой сетки
                                    {
                                        g.FillRectangle(new SolidBrush(SettingApp.setcolor.Grid_mm), rct.X + (j + f) * factorHorzDisp,
                                                            i + rct.Y + heightLineTimeECG, 1, 1);
                                    }

                                }
                            }
                        }
                    }
                }
                catch(Exception exp) {
                    throw new SystemException("Сбой при рисовании grid.", exp);
                }
            }
        }
        /// <summary>
        /// заполнить название каждого канала в левой панели
        /// </summary>
        /// <param name="g">графический поток</param>
        /// <param name="rct">прямоугольник рабочей области</param>
        /// <param name="scaleY">Масштаб по вертикали отображения текущего фрагмента</param>
        /// <param name="vScrollBar1_Value">значение вертикального скролла</param>
        /// <param name="fHeightChannels">высоты участков для каждого канала</param>
        /// <param name="m_iNumChannels">Число каналов</param>
        /// <param name="fPointNumChannels">первоначальное вертикальное смещение для каждого канала</param>
        /// <param name="nAmplif">коэффициент усиления данных для отображения</param>
        /// <param name="sNamesChannel">Названия каналов</param>
        public static void FillNameChannel(Graphics g, Rectangle rct, float scaleY, int vScrollBar1_Value, float[] fHeightChannels,
                                                    int m_iNumChannels, float[] fPointNumChannels, float nAmplif, string[] sNamesChannel) {
            if(rct.Height < 10 || rct.Width < 10)
                return;
            PointF[] point = new PointF[6];
            #region рисуем тонкую фоновую линию и выделим канвой левую панельку
            // The panel background is drawn scaleY + 1 page heights tall so that it still covers
            // the panel when scrolled.
            Rectangle rectLin = new Rectangle(rct.X, 0, nLeftPanelWidht, rct.Height * ((int)scaleY + 1));
            lbrush = new LinearGradientBrush(rectLin, clrBackGround, Color.Gray, LinearGradientMode.Horizontal);
            g.FillRectangle(lbrush, rectLin);

            g.FillRectangle(new SolidBrush(clrTextScreen), rct.X, -vScrollBar1_Value,
                            1, rct.Height * (scaleY + 1));

            g.FillRectangle(new SolidBrush(clrTextScreen), (rct.X + nLeftPanelWidht - 1), -vScrollBar1_Value,
                            1, rct.Height * (scaleY + 1));
            #endregion

            #region вывод вертикальных линий слева от названия каналов
            for(int i = 0; i < m_iNumChannels; i++) {
                if(flAlternativeColorLine && i > 1 && i < 6)
                    continue;

                g.DrawString(sNamesChannel[i], new Font("Courier", 10, FontStyle.Bold),
                                            new SolidBrush(clrForeChannels), rct.X, fPointNumChannels[i] - 14);

                // This is a calibration step 2 px left of the panel edge, 6 px wide, with a height
                // of 10 mm times nAmplif, drawn up from the channel baseline.
                point[0].X = nLeftPanelWidht - 12;
                point[1].X = nLeftPanelWidht - 10;
                point[2].X = nLeftPanelWidht - 10;
                point[3].X = nLeftPanelWidht - 4;
                point[4].X = nLeftPanelWidht - 4;
                point[5].X = nLeftPanelWidht;

                point[0].Y = fPointNumChannels[i];
                point[1].Y = fPointNumChannels[i];
                point[2].Y = fPointNumChannels[i] - vertPx_mmDisp * 10 * nAmplif;
                point[3].Y = fPointNumChannels[i] - vertPx_mmDisp * 10 * nAmplif;
                point[4].Y = fPointNumChannels[i];
                point[5].Y = fPointNumChannels[i];

                g.DrawLines(pP, point);
            }
            #endregion
        }
        /// <summary>
        /// рисование серого квадрата в момент выделения части ЭКГ
        /// </summary>
        /// <param name="g">графический поток</param>
        /// <param name="x1">начальная координата х</param>
        /// <param name="y1">начальная координата y</param>
        /// <param name="x2">конечная координата х</param>
        /// <param name="y2">конечная координата y</param>
        /// <param name="nAmplif">коэффициент усиления данных для отображения</param>
        /// <param name="scaleX">масштаб по горизонтали </param>
        /// <param name="PointInSecond">число точек на 1 сек</param>
        /// <param name="res">высчитанные значения амплитуды и длительности</param>
        public static bool DrawRectangle_mVmS(Graphics g, float x1, float y1, float x2,
                                              float y2, float nAmplif, float scaleX,
                                              float xPrev, float yPrev,
                                              int PointInSecond, ref float[] res) {
            try {
                float ddx, ddy;
                ddx = Math.Abs(x2 - x1);
                ddy = Math.Abs(y2 - y1);
                // Amplitude is the pixel height divided by gain and converted with factorVertDisp;
                // the /100 sets the output unit. Duration in ms is width * 1000 / (scaleX * px per
                // sample * samples per second).
                res[0] = ddy * factorVertDisp / (nAmplif * 100);
                res[1] = ddx * 1000 / (scaleX * factorHorzDisp * PointInSecond);

                Graphics graphics = g;
                IntPtr hdc = graphics.GetHdc();
                WinApi32.POINT p;
                p.x = 0; p.y = 0;
                // The XOR-style raster op makes a second pass over the same rectangle erase it.
                // First the rectangle at the previous corner is redrawn to clear it, then the new
                // one is drawn.
                WinApi32.Gdi32.SetROP2(hdc, 0x00000006);
                // The old rectangle is erased only if both coordinates of the start corner differ
                // from the previous corner.
                if(x1 != xPrev && y1 != yPrev) {
                    WinApi32.Gdi32.MoveToEx(hdc, (int)x1, (int)y1, ref p);
                    WinApi32.Gdi32.LineTo(hdc, (int)xPrev, (int)y1);
                    WinApi32.Gdi32.LineTo(hdc, (int)xPrev, (int)yPrev);
                    WinApi32.Gdi32.LineTo(hdc, (int)x1, (int)yPrev);
                    WinApi32.Gdi32.LineTo(hdc, (int)x1, (int)y1);
                }
                WinApi32.Gdi32.MoveToEx(hdc, (int)x1, (int)y1, ref p);
                WinApi32.Gdi32.LineTo(hdc, (int)x2, (int)y1);
                WinApi32.Gdi32.LineTo(hdc, (int)x2, (int)y2);
                WinApi32.Gdi32.LineTo(hdc, (int)x1, (int)y2);
                WinApi32.Gdi32.LineTo(hdc, (int)x1, (int)y1);
                // The raster mode is reset to ordinary copy before the DC goes back to GDI+.
                WinApi32.Gdi32.SetROP2(hdc, 0x0000000D);
                graphics.ReleaseHdc(hdc);
            }
            catch {
                return false;
            }
            return true;
        }
        #endregion
    }
}
