/*
 * Draws the loaded ECG record on screen and on the printed page. On screen, DrawLines renders the
 * visible samples of BufRealDataFragm through DrawLinesOnScreen, and DispPrintRegion copies
 * offScreenBmp to the window with an optional print-area overlay. The scroll and scale handlers
 * change pBegScreen, scaleY or the loaded fragment, then redraw. For printing, pd_PrintPage
 * derives pixels-per-unit factors from the printer device, sizes the channels, and then calls
 * DrawGridPrint, FormPointLinePrint, FillNameChannelPrint and, for device type 13, DrawChannel_II.
 * Those helpers share their results through fields such as fPointNumChannels, posGridBottom and
 * posGridRight, so their call order matters.
 */
using Microsoft.VisualBasic;
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Resources;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Drawing.Printing;

namespace ECG
{
	public partial class DrawECG1 : Form
	{

		
		/// <summary>
		/// Renders the visible span into offScreenDC and returns early, drawing nothing, while no
		/// file is loaded, while the mouse is captured, or while flRedyDispLine is false. The
		/// window itself changes only when DispPrintRegion runs at the end, and that happens only
		/// if flLoadFileYes is set.
		/// </summary>
		private void DrawLines()
		{
			
			if (flLoadFileSuccess == false) //no line if file not load
			{
				return;
			}
			//not Line if capture mouse
			if (this.flCaptureMouse == true)
			{
				return;
			}
			if (this.flRedyDispLine == false)
			{
				return;
			}
			
			// The work region is the client area minus the scroll bars and minus each toolbar or
			// panel that is currently visible.
			rectWorkRegion = this.ClientRectangle;
			rectWorkRegion.Width -= vScrollBar1.Width;
			rectWorkRegion.Height -= hScrollBar1.Height;
			if (toolStrip2.Visible == true)
			{
				rectWorkRegion.Height -= toolStrip2.Height;
			}
			if (splitContainerRhytmogram.Visible == true)
			{
				rectWorkRegion.Height -= splitContainerRhytmogram.Height;
			}
			if (panelListExpert.Visible == true)
			{
				rectWorkRegion.Width -= panelListExpert.Width;
			}
			
            
			// Any exception is written to the diagnostic event log and shown in a message box, and
			// the method then returns normally, so a failed draw leaves the previous bitmap on
			// screen.
			try
			{
				//---------Paint region with background color
				offScreenDC.Clear(SettingApp.setcolor.BackGround);

        //---------Display exclude artefact mode
        if (flExcludeArtefact){
          // Shows a red banner centred in the work region while artefact exclusion is active; it
          // is drawn before the traces, so the traces paint over it.
          String s1 = "Режим исключения артефактов";
          Font f1 = new Font("Arial", 30);
          SizeF sz = offScreenDC.MeasureString(s1, f1);
          offScreenDC.DrawString(s1, f1, new SolidBrush(Color.Red), rectWorkRegion.X + rectWorkRegion.Width / 2 - sz.Width / 2.0F, rectWorkRegion.Y + rectWorkRegion.Height / 2 - sz.Height / 2.0F);
        }
        
        //---------Calculate height channel for view
				if (flMoveScreenMouse == false && flLoadFileSuccess == true)
				{
              // Channel heights are recomputed for the samples now in view, unless the screen is
              // being dragged with the mouse, where the previous heights are kept.
              if (pBegScreen < 0) {
                  pBegScreen = 0;
              }
            int nPointInFormDisp = (int)(rect.Width / (DrawLinesOnScreen.factorHorzDisp * scaleX));
            SetHeightChannelsDisp(pBegScreen, pBegScreen + nPointInFormDisp);
				}
				
				
				// Draw Line in DC----------------------
				Rectangle rct = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width, this.ClientRectangle.Height);
				if (toolStrip2.Visible == true)
				{
					rct.Y += toolStrip2.Height;
				}
				// rctWork is moved down an extra 4 pixels below the toolbar so the grid does not
				// touch it.
				Rectangle rctWork = new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
				if (toolStrip2.Visible == true)
				{
					rctWork.Y += toolStrip2.Height + 4;
				}
				
				int nPointInForm = (int)(rect.Width / DrawLinesOnScreen.factorHorzDisp);
				DateTime dt = new DateTime(patData.WriteYear, patData.WriteMonth, patData.WriteDay, patData.WriteHour, patData.WriteMinute, 0);
				DrawLinesOnScreen.DrawGrid(this.offScreenDC, rctWork, patData.nPointInSecond, pBegScreen, nFistPointOfFragment, nPointInForm, scaleX, false, true, dt);
				rct.X += DrawLinesOnScreen.LeftPanelWidht;
				rct.Y += DrawLinesOnScreen.heightLineTimeECG/2;
				rct.Width -= 20;
				
				nPointInForm = (int)(rect.Width / (DrawLinesOnScreen.factorHorzDisp * scaleX));
				
        // The buffer holds 13 values per sample, so the count is cut back when the view would run
        // past its end. For example, Length 13012 and pBegScreen 100 give (13012 - 12) / 13 - 100
        // - 42 = 858 points.
        if ((BufRealDataFragm.Length < (pBegScreen + nPointInForm + 42) * 13 + 12)){
            nPointInForm = (BufRealDataFragm.Length - 12) / 13 - pBegScreen - 42;
        }
        
        
        // Device type 17 draws 3 channels unless the energy/RR display is on; every other case
        // draws 12.
        if (patData.nTypeDevice == 17 && SettingApp.set.flDispEnergyRR == false)
					{
						DrawLinesOnScreen.FormPointLine(offScreenDC, rct, BufRealDataFragm, patData.nPointInSecond, scaleX, fHeightChannels,  12, ref fPointNumChannels, nAmplif, vScrollBar1.Value, pBegScreen, DrawLinesOnScreen.PointMin, flDispPrintRegion, nPointInForm, 3);
					}
					else
					{
						DrawLinesOnScreen.FormPointLine(offScreenDC, rct, BufRealDataFragm, patData.nPointInSecond, scaleX, fHeightChannels,  12, ref fPointNumChannels, nAmplif, vScrollBar1.Value, pBegScreen, DrawLinesOnScreen.PointMin, flDispPrintRegion, nPointInForm, 12);
					}
				
				
				//---------Display channel name//
				//Marking PQRST
				if (flMoveScreenMouse == false)
				{
					// Channel names, heart rate and PQRST marks are skipped while the view is
					// dragged, and names are drawn from the left edge of rect.
					rct.X = rect.X;
					
					// FillNameChannel fills fPointNumChannels-based labels for 3 channels on
					// device type 17, matching the 3-trace case above.
					if (patData.nTypeDevice == 17)
					{
           DrawLinesOnScreen.FillNameChannel(offScreenDC, rct, scaleY, vScrollBar1.Value, fHeightChannels,  3, fPointNumChannels, nAmplif, s);
					}
					else
					{
           DrawLinesOnScreen.FillNameChannel(offScreenDC, rct, scaleY, vScrollBar1.Value, fHeightChannels,  12, fPointNumChannels, nAmplif, s);
					}

          DispHR(offScreenDC, 1);
          DrawPQRSTregion(offScreenDC);
          
        }
				
				//---------Draw region print
				if (flLoadFileYes == true)
				{
					// The rhythmogram is redrawn only while its split container is visible.
					DispPrintRegion();
					if (splitContainerRhytmogram.Visible == true)
					{
					  DispRhythmogram();
					}
					label1.Focus();
				}
			}
			catch(Exception ex)
			{
        DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
				MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace);
			}
		}



		private void OnPaint(System.Object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Repaints from the stored bitmap when the oscilloscope is off, or when it is
			// temporarily stopped with expert mode on and nResultExpert above zero. Unlike the
			// timer path, this path draws the rhythmogram without checking its visibility.
			if (flDrawOsciloscop == false || (flOsciliscopStopTemp == true && SettingApp.set.flExpertOnOff == true && nResultExpert > 0))
			{
				if (flLoadFileYes == true && flCaptureMouse == false)
				{
					DispPrintRegion();
				}
				DispRhythmogram();
			}
		}
		//------------------------------------------
		private void DispPrintRegion()
		{
			// A new Graphics is created on each call, and the bitmap is stretched to rect, so the
			// screen shows whatever the last DrawLines call rendered.
			Graphics g = this.CreateGraphics();
			g.DrawImage(offScreenBmp, 0, 0, rect.Width, rect.Height);
			
			if (flDispPrintRegion == true)
			{
				// The overlay starts at OffsetPrintRegion samples from the left panel. For
				// example, offset 100, factorHorzDisp 2, scaleX 1 and LeftPanelWidht 50 give X =
				// 250; the fill uses alpha 100 so the traces stay visible through it.
				rectPrintRegion.X = (int)(OffsetPrintRegion * DrawLinesOnScreen.factorHorzDisp * scaleX + DrawLinesOnScreen.LeftPanelWidht);
				rectPrintRegion.Y = this.ClientRectangle.Y + 2;
				rectPrintRegion.Width = widthRegionPrint;
				rectPrintRegion.Height = this.ClientRectangle.Height - 2;
				g.FillRectangle(new SolidBrush(Color.FromArgb(100, 200, 255, 200)), rectPrintRegion);
				g.DrawRectangle(new Pen(Color.Green, 2), rectPrintRegion);
				g.DrawString(rm.GetString("printArea"), new Font("Arial", 24, FontStyle.Bold), new SolidBrush(Color.Black), rectPrintRegion.X + 20, rectPrintRegion.Y + 60);
			}
			
		}
		//-------------------------------------
		private void timerTimeOutDisp_Tick(System.Object sender, EventArgs e)
		{
			// The timer disables itself first, so each Enabled = true gives exactly one repaint.
			timerTimeOutDisp.Enabled = false;
			
				if (flDrawOsciloscop == false || (flOsciliscopStopTemp == true && SettingApp.set.flExpertOnOff == true && nResultExpert > 0))
				{
					DispPrintRegion();
					if (splitContainerRhytmogram.Visible == true)
					{
					  DispRhythmogram();
					}
				}
			
		}
		

    //--------------Scale Channels Down
		
		private void ScaleYDown()
		{
			// scaleY steps down and is held at 1, with no lower value allowed. The scroll position
			// resets to the top because the range changes.
			scaleY--;
			if (scaleY == 0)
			{
				scaleY = 1;
			}
			vScrollBar1.Value = 0;
			// The scroll range is scaleY screens less half a screen. For example, scaleY 2 and
			// rect.Height 600 give Maximum 900 and LargeChange 90.
			vScrollBar1.Maximum = (int)(scaleY * rect.Height - rect.Height / 2);
			if (vScrollBar1.Maximum > 100)
			{
				vScrollBar1.LargeChange = vScrollBar1.Maximum / 10;
			}
			else
			{
				vScrollBar1.LargeChange = vScrollBar1.Maximum / 10;
			}
			DrawLines();
		}
		
		//----------Scale Channels Up
		
		private void ScaleYUp()
		{

			// scaleY is capped at 4. Unlike ScaleYDown, this method does not redraw, so each
			// caller follows it with DrawLines.
			scaleY += 1;
			if (scaleY > 4)
			{
				scaleY = 4;
			}
			vScrollBar1.Value = 0;
			vScrollBar1.Maximum = (int)(scaleY * rect.Height - rect.Height / 2);
			
			float s = 0;
			// The range is raised to at least one and a half times the total channel height. For
			// example, heights summing to 800 give a Maximum of 1200, so the lowest channel can
			// still be scrolled into view.
			for (int i = 0; i < m_iNumChannels; i++)
			{
				s += fHeightChannels[i];
			}
			if (vScrollBar1.Maximum < (int)(s + s / 2))
			{
				vScrollBar1.Maximum = (int)(s + s / 2);
			}
			
			if (vScrollBar1.Maximum > 100)
			{
				vScrollBar1.LargeChange = vScrollBar1.Maximum / 10;
			}
			else
			{
				vScrollBar1.LargeChange = vScrollBar1.Maximum / 10;
			}
		}
		

    //-----------Button Down channels
		
		private void btnScaleYDown_Click(System.Object sender, EventArgs e)
		{
      // ScaleYDown redraws by itself, so no DrawLines call follows here.
      ScaleYDown();
		}
		//---------Button Up channels
		private void btnScaleYUp_Click(System.Object sender, EventArgs e)
		{
			ScaleYUp();
			DrawLines();
		}
		
		//scroll events
		private void OnTrackChangedY(System.Object sender, EventArgs e)
		{
			DrawLines();
		}
		
		//---------------Channels Up--------
		private void MenuItemStepChannPlus_Click(System.Object sender, EventArgs e)
		{
			ScaleYUp();
			DrawLines();
		}
		//---------------channels Down----------------
		private void MenuItemStepChannMinus_Click(System.Object sender, EventArgs e)
		{
			ScaleYDown();
		}
		
		//------------------------------------------
		private void OnTrackChanged1(System.Object sender, EventArgs e)
		{
			// The scroll value is the first displayed sample within the loaded fragment. The
			// channel heights are re-spread by the menu handler before the redraw.
			pBegScreen = hScrollBar1.Value;
			равномерноПоВысотеЭкранаToolStripMenuItem_Click(this, EventArgs.Empty);
      DrawLines();
		}
		//--------------
		private void hScrollBar1_MouseCaptureChanged(System.Object sender, EventArgs e)
		{
				
			// flsss flips on every capture change, so the paging below runs only on every second
			// change, when it turns back to false.
			flsss = !flsss;
			
			if (flsss == false)
			{
				// Reaching the right end of the bar loads a later fragment if the record has more
				// samples past the current one.
				if (this.hScrollBar1.Value + this.hScrollBar1.LargeChange >= this.hScrollBar1.Maximum)
				{
					if (this.nFistPointOfFragment + this.nMaxPointFragment < this.nMaxPoint)
					{
						// The fragment moves forward by half its length, and pBegScreen moves back
						// by the same amount so the same samples stay on screen. If that step
						// would overrun the record, the fragment is pinned to its last full window
						// instead.
						if (this.nFistPointOfFragment + this.nMaxPointFragment / 2 + this.nMaxPointFragment < this.nMaxPoint)
						{
							this.nFistPointOfFragment += this.nMaxPointFragment / 2;
							this.pBegScreen -= (int)(this.nMaxPointFragment / 2);
						}
						else
						{
							// Example: nMaxPoint 10000, nMaxPointFragment 4000 and a start of 5000
							// fail the half step (11000), so the start becomes 6000 and pBegScreen
							// drops by 1000.
							int tempS = this.nFistPointOfFragment;
							this.nFistPointOfFragment = this.nMaxPoint - this.nMaxPointFragment;
							this.pBegScreen -= this.nFistPointOfFragment - tempS;
						}
						// The early return skips the left-edge check once a forward reload has
						// been done.
						ReLoadFile();
						return;
					}
				}
				else if (this.hScrollBar1.Value == 0 && this.nFistPointOfFragment > 0)
				{
					// At the left edge the fragment steps back by half its length, or to 0 if less
					// remains. For example, a start of 1500 with a fragment of 4000 goes to 0, and
					// pBegScreen rises by 1500.
					if (this.nFistPointOfFragment >= this.nMaxPointFragment / 2)
					{
						this.nFistPointOfFragment -= this.nMaxPointFragment / 2;
						this.pBegScreen += (int)(this.nMaxPointFragment / 2);
					}
					else
					{
						int temps = this.nFistPointOfFragment;
						this.nFistPointOfFragment = 0;
						this.pBegScreen += temps;
					}
					ReLoadFile();
				}
			}
		}
		
		
		//---------------
		private void hScrollBar1_MouseHover(System.Object sender, EventArgs e)
		{
      // Focus follows the pointer onto the scroll bar, and back to label1 on leave, except while
      // the expert is temporarily stopped.
      if (flTempStopExpert == false){
				hScrollBar1.Focus();
      }
		}
		//------------
		private void hScrollBar1_MouseLeave(System.Object sender, EventArgs e)
		{
      if (flTempStopExpert == false){
				label1.Focus();
			}
		}
		
	  /// <summary>
	  /// Leaves print-selection mode by restoring the region width for the current paper
	  /// orientation, moving the region to offset 0, hiding it, clearing the R-complex and spectrum
	  /// flags, and disabling print preview.
	  /// </summary>
	  private void EscapePrint()
	  {
		  flMoveBorderPrintRegion = false;
		  if (SettingApp.set.flPrintLandscape == true)
		  {
			  widthRegionPrint = widthRegionPrintLanscape;
		  }
		  else
		  {
			  widthRegionPrint = widthRegionPrintPortret;
		  }
		  OffsetPrintRegion = 0;
		  flDispPrintRegion = false;
		  flDispRcomplex = false;
		  flSpectrAnalis = 0;
		  MenuItemPrintPrewiev.Enabled = false;
	  }
		//--------------
		private void FormPointLinePrint(Graphics g, RectangleF rct)
		{
			float t = 0;
			
			// p holds the trace, and p1 and p2 hold copies raised by 1 and 2 pixels, which are
			// used to thicken the printed line.
			PointF[] p = new PointF[nPrintPoint];
			PointF[] p1 = new PointF[nPrintPoint];
			PointF[] p2 = new PointF[nPrintPoint];
			float dh = rct.Y;
			dh = rct.Y + t;
			
			try
			{
				// hc keeps one vertical shift per channel, taken from the first sample.
				float[] hc = new float[14];
				for (int i = 0; i < m_iNumChannels; i++)
				{
					// The baseline of channel i is the top of rct plus the heights of channels
					// 0..i, so the channels stack downward.
					dh += fHeightChannels[i];
					
					for (int k = 0; k < nPrintPoint; k++)
					{
						p[k].X = rct.X + k * factorHorizPrint;
						p1[k].X = rct.X + k * factorHorizPrint;
						p2[k].X = rct.X + k * factorHorizPrint;
						p[k].Y = dh;
						p1[k].Y = dh;
						p2[k].Y = dh;
						
						// The sample index interleaves m_iNumChannels + 1 values per sample,
						// starting at pBegScreen plus the print-region offset. Mode 0 centres the
						// trace on half the channel's min–max range; the other mode offsets it by
						// the channel minimum.
						if (DrawLinesOnScreen.nRegimHeightChannel == 0)
						{
							p[k].Y -= (float)((BufRealDataFragm[(pBegScreen + k + OffsetPrintRegion) * (m_iNumChannels + 1) + i]) * nAmplif / (factorVertPrint) - (float)((DrawLinesOnScreen.PointMax[i] - DrawLinesOnScreen.PointMin[i])/2.0* nAmplif));
						}
						else
						{
							p[k].Y -= (float)((BufRealDataFragm[(pBegScreen + k + OffsetPrintRegion) * (m_iNumChannels + 1) + i]) * nAmplif / (factorVertPrint) - (float)((DrawLinesOnScreen.PointMin[i] * nAmplif)));
						}
						
						
						
						// In mode 0, hc moves the whole trace so that its first point lands on the
						// baseline dh.
						if (k == 0)
						{
							if (DrawLinesOnScreen.nRegimHeightChannel == 0)
							{
								hc[i] = (dh - p[k].Y);
							}
							else
							{
								hc[i] = 0;
							}
							
							// The first point's Y is stored in fPointNumChannels, where
							// FillNameChannelPrint reads it to place the name and calibration
							// pulse.
							fPointNumChannels[i] = p[k].Y + hc[i];
						}
						p[k].Y += hc[i];
						p1[k].Y = p[k].Y - 1;
						p2[k].Y = p[k].Y - 2;
					}
					g.SmoothingMode = SmoothingMode.HighQuality;
					// printpixel 1 draws a single curve, 2 draws the two raised copies, and 3
					// draws all three. Any other value draws no trace.
					switch (SettingApp.set.printpixel)
					{
						case 1:
							g.DrawCurve(new Pen(Color.Black, 1f), p);
							break;
						case 2:
							g.DrawCurve(new Pen(Color.Black, 1f), p1);
							g.DrawCurve(new Pen(Color.Black, 1f), p2);
							break;
						case 3:
							g.DrawCurve(new Pen(Color.Black, 1f), p);
							g.DrawCurve(new Pen(Color.Black, 1f), p1);
							g.DrawCurve(new Pen(Color.Black, 1f), p2);
							break;
					}
				}
			}
			catch(Exception ex)
			{
        DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
				MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		//------------
		private void DrawGridPrint(Graphics g, RectangleF rct)
		{
			
			// The grid pen's width and colour come from the settings on every print.
			penGridPrint.Width = SettingApp.set.GridPrintWidth;
			penGridPrint.Color = SettingApp.set.ColorGridPrint;
			
			float dif = 0; // coordinates of region
			float dif_vert = 0; 	
			int iL = 0;
      int iV = 0; // counters for 5mm
			PointF p = new PointF(0, 0);
			PointF p1 = new PointF(0, 0);
			
			try
			{
				// Rows are spaced one vertPx_in_mmPrint apart and stop above the bottom border,
				// the channel II strip and a further 5 units.
				while ((dif < rct.Height - vertPx_in_mmPrint * (DownBorder_mm + Chann_II_mm) - 5 * vertPx_in_mmPrint))
				{
					// iL reaches 5 on rows 5, 10, 15 and so on. Those rows get a solid line, and
					// posGridBottom ends at the last one drawn.
					if (iL == 5)
					{
						iL = 0;
            //horizontal line	thick
            p.X = rct.X; 
						p.Y = dif + rct.Y;
						p1.X = rct.Right;
						p1.Y = dif + rct.Y;
						g.DrawLine(penGridPrint, p, p1);
						posGridBottom = dif;
					}
					else
					{
						dif_vert = 0;
						iV = 0;
						while (dif_vert < rct.Width - horzPx_in_mmPrint * 30)
						{
							// On the remaining rows, a small square dot is drawn at each column
							// except where iV is 0 or 5. The dots therefore fill columns 1–4, 6–9
							// and so on, leaving the 5-unit columns to the solid vertical lines.
							if (iV == 5 || iV == 0)
							{
								iV = 0;
							}
							else
							{
								//cross in point
				             g.FillRectangle(new SolidBrush(penGridPrint.Color), rct.X + dif_vert - SettingApp.set.GridPrintWidth, 
				                             dif + rct.Y - SettingApp.set.GridPrintWidth, 
				                             SettingApp.set.GridPrintWidth * 2, SettingApp.set.GridPrintWidth * 2);

							}
							dif_vert += horzPx_in_mmPrint;
							iV++;
						}
					}
					dif += vertPx_in_mmPrint;
					iL++;
				}
				
				//horizontal timers 	SMALL Horiz in time
				int i = 0;
				int s = 0;
				dif = 0;
				// Vertical lines are drawn every 5 units and stop 30 units short of the right
				// edge.
				while (dif < rct.Width - horzPx_in_mmPrint * 30)
				{
					// Each line gets a short thick tick 8 pixels long at the top, and every tenth
					// line gets a longer 20-pixel tick.
					g.DrawLine(penGridPrint, rct.X + dif, rct.Y, rct.X + dif, rct.Bottom);
					// thick
					g.DrawLine(new Pen(Color.Black, penGridPrint.Width * 2), rct.X + dif, rct.Y, rct.X + dif, rct.Y + 8 + s);
					if (i % 10 == 0)
					{
						g.DrawLine(new Pen(Color.Black, penGridPrint.Width * 2), rct.X + dif, rct.Y + s, rct.X + dif, rct.Y + 20 + s);
					}
					dif += horzPx_in_mmPrint * 5;
					i++;
				}
				// posGridRight is the position after the last vertical line, and it sets the right
				// edge of every frame line drawn later.
				posGridRight = dif;//end grid
			}
			catch(Exception ex)
			{
        DiagnostMessage.DiagnosticLog.WriteEntry(ex.Message + "\n\r" + ex.StackTrace, EventLogEntryType.Error);
				MessageBox.Show(ex.Message + "\n\r" + ex.StackTrace, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		//------------------
		private void FillNameChannelPrint(Graphics g, RectangleF rct)
		{
			PointF[] op = new PointF[6];
        Pen p = new Pen(Color.Black, 1);
			// Substituting factorHorizPrint gives horzPx_in_mmPrint / 8, so the name font is 2.75
			// × horzPx_in_mmPrint. For example, 10 px per unit gives size 27.5.
			float heightChannel = factorHorizPrint * patData.nPointInSecond / (scaleX * 400);
			// The name strip is 10 units wide and extends 70 pixels below rct.
			RectangleF rctin = new RectangleF(rct.X, rct.Y, horzPx_in_mmPrint * 10 , rct.Height + 70);
			LinearGradientBrush gl = new LinearGradientBrush(rctin, Color.White, Color.LightGray, LinearGradientMode.Horizontal);
			g.FillRectangle(gl, rctin);
			g.FillRectangle(new SolidBrush(Color.Black), rctin.X, rctin.Y, 2, rctin.Height);
			g.FillRectangle(new SolidBrush(Color.Black), rctin.X + horzPx_in_mmPrint * 10 - 1, rctin.Y, 1, rctin.Height);
			for (int i = 0; i < m_iNumChannels; i++)
			{
				g.DrawString(s[i], new Font("Courier", 22 * heightChannel, FontStyle.Bold), new SolidBrush(Color.Black), rctin.X, fPointNumChannels[i] - 11 * factorHorizPrint);
				// The six points trace a rectangular pulse ending at the strip's right edge, 10
				// vertical units tall times nAmplif. It is skipped when its top would rise above
				// rct.
				op[0].X = rctin.Right - 12;
				op[1].X = rctin.Right - 10;
				op[2].X = rctin.Right - 10;
				op[3].X = rctin.Right - 4;
				op[4].X = rctin.Right - 4;
				op[5].X = rctin.Right - 0;
				op[0].Y = fPointNumChannels[i];
				op[1].Y = fPointNumChannels[i];
				op[2].Y = fPointNumChannels[i] - (float)(vertPx_in_mmPrint * 10 * nAmplif);
				op[3].Y = fPointNumChannels[i] - (float)(vertPx_in_mmPrint * 10 * nAmplif);
				op[4].Y = fPointNumChannels[i];
				op[5].Y = fPointNumChannels[i];
				
				if (op[2].Y > rct.Y)
				{
				  g.DrawLines(p, op);
				}
			}
		}
		//------------------Channel II---------------------
		private void DrawChannel_II(Graphics g, RectangleF rct)
		{
			// Channel II is drawn as a long strip covering sdue (8) times the span of the main
			// print.
			int sdue = 8;
			// For example, nPrintPoint 500, scaleX 1 and 500 samples per second give 1600 points.
			int nPointsII = (int)(nPrintPoint * sdue * scaleX * 200 / patData.nPointInSecond);
			// A short record's buffer ends before that span: the strip stops at its end.
			nPointsII = Math.Min(nPointsII, BufRealDataFragm.Length / (m_iNumChannels + 1) - nStartPosII - OffsetPrintRegion);
			PointF[] PointsII = new PointF[nPointsII];
			float h1;
			// The strip uses buffer channel index 1 at a quarter of its amplitude. Its height
			// comes from that channel's scaled max–min, centred in rct when smaller.
			double p1 = (DrawLinesOnScreen.PointMax[1] * 0.25);
			double p2 = (DrawLinesOnScreen.PointMin[1] * 0.25);
			float height = (float)(p1 - p2);
			h1 = rct.Y + height;
			if (height < rct.Height)
			{
				h1 = rct.Y + height + (rct.Height - height) / 2;
			}
			//----
			for (int i = 0; i < nPointsII; i++)
			{
				// The point spacing reduces to horzPx_in_mmPrint / 32, so the strip is compressed
				// 8 times against the main traces.
				PointsII[i].X = rct.X + i * factorHorizPrint * patData.nPointInSecond / (sdue * scaleX * 200);
				// A negative minimum raises the baseline by that amount.
				if (p2 < 0)
				{
					PointsII[i].Y = h1 + (float)p2;
				}
				else
				{
					PointsII[i].Y = h1;
				}
				PointsII[i].Y -= (float)((float)(BufRealDataFragm[(nStartPosII + i + OffsetPrintRegion) * (m_iNumChannels + 1) + 1] * 0.25f) / (factorVertPrint));
			}
			g.SmoothingMode = SmoothingMode.HighQuality;
			// The translucent grey box marks where the printed window sits inside the strip.
			g.DrawCurve(new Pen(Color.Black, 1), PointsII);
			//region print
			
			g.FillRectangle(new SolidBrush(Color.FromArgb(60, 0, 0, 0)), rct.X + (int)((pBegScreen - nStartPosII + OffsetPrintRegion) * factorHorizPrint * patData.nPointInSecond / (sdue * scaleX * 250)), rct.Y, (float)(int)(nPrintPoint * factorHorizPrint * 2 / (sdue * scaleX)), rct.Height);
		}
		//---------------Put data on Paper----------------
		private void pd_PrintPage(System.Object sender, PrintPageEventArgs e)
		{
			// Each page derives device scale factors, sizes the channels to fit the free height,
			// then draws the grid, traces, names, optional channel II strip, frame, header,
			// comment and patient block, in that order.
			Graphics g;
			
			RectangleF rct = new Rectangle(0, 0, 0, 0);
			RectangleF rct1 = new Rectangle(0, 0, 0, 0);
			Graphics grphcs = e.Graphics;
			// The raw device context is needed only for the GetDeviceCaps queries, and it is
			// released before any GDI+ drawing.
			IntPtr hdc = grphcs.GetHdc();

			// Borders are in vertical units: 10 at the top, and 20 or 10 at the bottom by report
			// type. Device 13 reserves 15 more for the channel II strip.
			UpBorder_mm = 10;
			if (SettingApp.set.nReport == 1)
			{
				DownBorder_mm = 20;
			}
			else
			{
				DownBorder_mm = 10;
			}

			if (patData.nTypeDevice == 13)
			{
				Chann_II_mm = 15;
			}
			else
			{
				Chann_II_mm = 0;
			}

			flScreen = false;
			int height;
			int width;
			// These device-capability values feed the width, height and per-unit scale computed
			// below.
			int g_nLogPixelsX = WinApi32.Gdi32.GetDeviceCaps(hdc, 112);
            int g_nLogPixelsY = WinApi32.Gdi32.GetDeviceCaps(hdc, 113);

            float yWidthInches = WinApi32.Gdi32.GetDeviceCaps(hdc, 4);
			float yHeightInches = WinApi32.Gdi32.GetDeviceCaps(hdc, 6);
			float XresWithOffset = WinApi32.Gdi32.GetDeviceCaps(hdc, 111);
			float YresWithOffset = WinApi32.Gdi32.GetDeviceCaps(hdc, 110);
            WinApi32.Gdi32.GetDeviceCaps(hdc, 40);
            WinApi32.Gdi32.GetDeviceCaps(hdc, 42);

			// The HDC must be released before e.Graphics is drawn on, because GDI+ calls fail
			// while it is held.
			grphcs.ReleaseHdc(hdc);
			// Mono's printed page (its preview stays as it is): PrintDocument gives the portrait
			// sheet as PageBounds of a landscape page, and libgdiplus places text and curves on the
			// PostScript page in points, lines in the page unit (1/100 inch); so the page is drawn
			// in points scaled to 1/100 inch.
			Rectangle pageBounds = e.PageBounds;
			if (Type.GetType("Mono.Runtime") != null && !pd.PrintController.IsPreview)
			{
				if (e.PageSettings.Landscape)
					pageBounds = new Rectangle(0, 0, pageBounds.Height, pageBounds.Width);
				grphcs.PageUnit = GraphicsUnit.Point;
				grphcs.Transform = new Matrix(0.72f, 0, 0, 0.72f, 0, 0);
			}
			//
			width = pageBounds.Width - (int)(g_nLogPixelsX * 2 * pageBounds.Width / XresWithOffset);
			height = pageBounds.Height - (int)(g_nLogPixelsY * 2 * pageBounds.Height / YresWithOffset);
			//
			g = e.Graphics;
			float xDpi = g.DpiX;
			float yDpi = g.DpiY;
			//px
			float cmPerInchX = width / (e.Graphics.DpiX / 25.4f);
            // nPrintPoint is the number of samples in the print region at the current horizontal
            // scale.
            nPrintPoint = (int)(widthRegionPrint / (DrawLinesOnScreen.factorHorzDisp * scaleX));
//			/////////// height channel in mm
			horzPx_in_mmPrint = (pageBounds.Width - g_nLogPixelsX * 2 * pageBounds.Width / XresWithOffset) / yWidthInches;
			vertPx_in_mmPrint = ((float)pageBounds.Height - (float)(int)(g_nLogPixelsY * 2 * pageBounds.Height / YresWithOffset)) / yHeightInches;
			// factorVertPrint equals 10 / vertPx_in_mmPrint. For example, with 12 px per unit it
			// is about 0.83, so a sample value of 100 at nAmplif 1 rises 120 px, or 10 units.
			factorVertPrint = 100 / (vertPx_in_mmPrint * 10);
			//
			rct.Width = width;
			//------------- factor for horizontal scale
			factorHorizPrint = horzPx_in_mmPrint * 50 * scaleX / patData.nPointInSecond;
			//
			rct.X = horzPx_in_mmPrint * 25;
			rct.Y = vertPx_in_mmPrint * UpBorder_mm;
			rct.Height = height;
			//---------------------------
			int nStepY = 4;
			int nQytRepeat = 10;
			// The report-2 branch takes 35 units more off the height for the table drawn below the
			// grid.
			nQytRepeat = 16;
			if (SettingApp.set.nReport == 2)//big report
			{
				rct.Height -= vertPx_in_mmPrint * 35;
				DrawLinesOnScreen.SetHeightChannels(pBegScreen, pBegScreen + widthRegionPrint, 12, BufRealDataFragm, ref fHeightChannels,  scaleY, ref nAmplif, factorVertPrint, height - (int)(vertPx_in_mmPrint * (UpBorder_mm + DownBorder_mm + Chann_II_mm + 45 + nQytRepeat)), 1, nStepY);
			}
			else
			{
				DrawLinesOnScreen.SetHeightChannels(pBegScreen, pBegScreen + widthRegionPrint, 12, BufRealDataFragm, ref fHeightChannels,  scaleY, ref nAmplif, factorVertPrint, height - (int)(vertPx_in_mmPrint * (UpBorder_mm + DownBorder_mm + Chann_II_mm + nQytRepeat)), 1, nStepY);
			}
			
			grphcs.Clear(Color.White);
			DrawGridPrint(grphcs, rct);
			FormPointLinePrint(grphcs, rct);
			rct.X = horzPx_in_mmPrint * 15;
			FillNameChannelPrint(grphcs, rct);
			
			// The frame is drawn after the traces so it covers their ends. The white fill then
			// erases everything below the last grid line.
			g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X, rct.Y, rct.X + posGridRight, rct.Y);
			
			g.FillRectangle(new SolidBrush(Color.White), 0, posGridBottom, rct.Width, rct.Height);
			g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X, posGridBottom, rct.X + posGridRight, posGridBottom);
			//----channel II-----
			if (patData.nTypeDevice == 13)
			{
				rct1.X = horzPx_in_mmPrint * 15;
				rct1.Y = posGridBottom;
				rct1.Width = posGridRight;
				rct1.Height = 10 * vertPx_in_mmPrint;
				//
				nStartPosII = 0;
				// The channel II strip starts a quarter of its span before pBegScreen, and is held
				// at 0 at the record start.
				if (pBegScreen - (int)(nPrintPoint * 8 * scaleX / 4) >= 0)
				{
					nStartPosII = pBegScreen - (int)(nPrintPoint * 8 * scaleX / 4);
				}
				else
				{
					nStartPosII = 0;
				}
				// Channel heights and nAmplif are recomputed here for the longer span, after the
				// main traces have already been drawn with the earlier values.
				DrawLinesOnScreen.SetHeightChannels(pBegScreen, pBegScreen + (int)(nPrintPoint * 8 * scaleX), 12, BufRealDataFragm, ref fHeightChannels,  scaleY, ref nAmplif, factorVertPrint, height - (int)(vertPx_in_mmPrint * 55), 1, nStepY);
				DrawChannel_II(grphcs, rct1);
			}
			// Everything right of the grid is blanked before the right-hand frame line is drawn.
			grphcs.FillRectangle(new SolidBrush(Color.White), rct.X + posGridRight, 0, rct.Width - posGridRight, rct.Height);
			g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + posGridRight, rct.Y, rct.X + posGridRight, posGridBottom + rct1.Height);
			g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X, posGridBottom + rct1.Height, rct.X + posGridRight, posGridBottom + rct1.Height);
			g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X, rct.Y, rct.X, posGridBottom + rct1.Height);
			e.Graphics.DrawString(patData.sHeaderPrintPage, new Font("Arial", 10), new SolidBrush(Color.Black), horzPx_in_mmPrint * 10, 2);
			
			//ipbox
			e.Graphics.DrawString(patData.sHeadRate, new Font("Courier", 24, FontStyle.Bold), new SolidBrush(Color.Black), posGridRight - horzPx_in_mmPrint * 25, vertPx_in_mmPrint * UpBorder_mm + vertPx_in_mmPrint * 2);
			// The comment is broken into lines of 80 characters. For example, a 200-character
			// comment becomes lines of 80, 80 and 40; beyond 240 characters the last line holds
			// the rest.
			string stCom = patData.sComment;
			string stCom1 = "";
			string stCom2 = "";
			string stCom3 = "";
			if (stCom.Length > 80)
			{
				stCom1 = stCom.Substring(0, 80) + "\r\n";
				stCom2 = stCom.Substring(80);
        if (stCom2.Length > 80){
            stCom3 = stCom2.Substring(0, 80) + "\r\n";
            stCom2 = stCom2.Substring(80);
        }
				stCom = stCom1 + stCom3 + stCom2;
			}
			// verS pushes the comment below the report-2 table and stays 0 for other reports.
			float verS = 0;
			//=================
			if (SettingApp.set.nReport == 2)
			{
				// These lines divide the 35-unit area below the grid into the table's columns and
				// rows.
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X, posGridBottom + rct1.Height, rct.X, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35);
				//=================
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + posGridRight, posGridBottom + rct1.Height, rct.X + posGridRight, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35);
				//============
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + horzPx_in_mmPrint * 40, posGridBottom + rct1.Height, rct.X + horzPx_in_mmPrint * 40, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35);
				//============
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + horzPx_in_mmPrint * 65, posGridBottom + rct1.Height, rct.X + horzPx_in_mmPrint * 65, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35);
				
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + horzPx_in_mmPrint * 120, posGridBottom + rct1.Height, rct.X + horzPx_in_mmPrint * 120, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35);
				//=============
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + horzPx_in_mmPrint * 150, posGridBottom + rct1.Height + vertPx_in_mmPrint * 5, rct.X + horzPx_in_mmPrint * 150, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35);
				//=============
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X, posGridBottom + rct1.Height + vertPx_in_mmPrint * 5, rct.X + posGridRight, posGridBottom + rct1.Height + vertPx_in_mmPrint * 5);
				//=============
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35, rct.X + posGridRight, posGridBottom + rct1.Height + vertPx_in_mmPrint * 35);
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + horzPx_in_mmPrint * 40, posGridBottom + rct1.Height + vertPx_in_mmPrint * 30, rct.X + horzPx_in_mmPrint * 65, posGridBottom + rct1.Height + vertPx_in_mmPrint * 30);
				
				g.DrawLine(new Pen(Color.Black, factorHorizPrint * 2), rct.X + horzPx_in_mmPrint * 120, posGridBottom + rct1.Height + vertPx_in_mmPrint * 10, rct.X + posGridRight, posGridBottom + rct1.Height + vertPx_in_mmPrint * 10);
				
				Font f = new Font("Arial", 8, FontStyle.Bold);
				SolidBrush s = new SolidBrush(Color.Black);
				
				// The comment is drawn only for report types 1 and 2.
				verS = vertPx_in_mmPrint * 35;
				
			}
			
			if (SettingApp.set.nReport == 1 || SettingApp.set.nReport ==2)
			{
				e.Graphics.DrawString(stCom, new Font("Courier", 10, FontStyle.Bold), new SolidBrush(Color.Black), horzPx_in_mmPrint * 20, posGridBottom + rct1.Height + verS);
			}

			//
			patData.sCentralClinic = SettingApp.set.CentralClinic;
			// The clinic name is copied from settings before PrintFactory draws the patient
			// details on the page.
			patData.PrintFactory(e.Graphics, SettingApp.set.flPrintLandscape);
		}//end print	

	}
}
