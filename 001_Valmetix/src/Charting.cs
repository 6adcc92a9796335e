using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using OxyPlot.Annotations;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Valmetix.DataStructures;
using Valmetix.Strings;

namespace Valmetix
{
	public static class Charting
	{
		/// <summary>
		/// Global variables.
		/// </summary>
		public static bool reflexGraphInverted = false;

		private static OxyImage childModeIncreasing = null;
		private static OxyImage childModeDecreasing = null;
		
		/// <summary>
		/// Load the images required for display purposes from the embedded resources.
		/// </summary>
		private static void loadImages()
		{
			Assembly asm = typeof(Valmetix.Charting).GetTypeInfo().Assembly;
			childModeDecreasing = new OxyImage(asm.GetManifestResourceStream("Valmetix.Core.childmode_l.png"));
			childModeIncreasing = new OxyImage(asm.GetManifestResourceStream("Valmetix.Core.childmode_r.png"));
		}
		
		/// <summary>
		/// Draws the Impedance chart.
		/// </summary>
		/// <param name="chart1">Chart1.</param>
		/// <param name="testInformation">Test information.</param>
		public static void DrawTympChart(PlotModel chart1, Tympanogram testInformation, Phase phase = Phase.Finished)
		{
			if (chart1 == null) { return; }
			
			double pressureMax = (testInformation != null) ? testInformation.settings.pressureMax : 200;
			double pressureMin = (testInformation != null) ? testInformation.settings.pressureMin : -200;
			bool childmode = (testInformation != null) ? testInformation.settings.childmode : false;
			double max = 0;
			double min = 0;
			int toneFrequency = testInformation != null ? testInformation.settings.tone_freq : 226;
			
			// This flag is true while the test is still running, because it is set for every phase
			// except Finished. The live markers below are drawn only while it is true.
			bool isTympDone = phase != Phase.Finished;
			
			// set the x axis min and max - the y axis is based on the peak compliance measurement
			if (chart1.Axes.Count == 2)
			{
				chart1.Axes[0].Minimum = pressureMin;
				chart1.Axes[0].Maximum = pressureMax;
			}
			else
			{
				// clear out teh previous series
				chart1.Axes.Clear();
				
				// Create a new senes - initialise it  with a binding for the legend - and its spline collection
				LinearAxis horizontalAxis = new LinearAxis
				{
					Position = AxisPosition.Bottom,
					MinorTickSize = 0,
					Minimum = pressureMin,
					Maximum = pressureMax,
					TitlePosition = 0.95,
					Title = "daPa",
					IsPanEnabled = false,
					IsZoomEnabled = false,
				};
				chart1.Axes.Add(horizontalAxis);
				
				LinearAxis verticalAxis = new LinearAxis
				{
					Position = AxisPosition.Left,
					MinorTickSize = 0,
					Minimum = 0.0,
					Maximum = 3.5,
					TitlePosition = 0.95,
					Title = "ml",
					IsPanEnabled = false,
					IsZoomEnabled = false,
					MinorGridlineStyle = LineStyle.None,
				};
				chart1.Axes.Add(verticalAxis);
				
				// Set the background
				chart1.Background = OxyColors.White;
				chart1.PlotAreaBorderThickness = new OxyThickness(1, 0, 0, 1);
				chart1.PlotMargins = new OxyThickness(double.NaN, double.NaN, 3, double.NaN);
				
				// The arrow images are loaded lazily on first use. Both images are set in the same
				// call, so checking one of them is enough.
				if (childModeDecreasing == null) { loadImages(); }
			}
			
			// This assumes Axes[1] is the vertical LinearAxis. The cast gives null if a caller
			// built the chart with different axes.
			LinearAxis vAxis = chart1.Axes[1] as LinearAxis;
			
			// clear the graph
			chart1.Series.Clear();
			chart1.Annotations.Clear();
			
			// add the plot box
			LineSeries line = new LineSeries
			{
				StrokeThickness = 1,
				LineStyle = LineStyle.Solid,
				Color = OxyColors.Gray
			};
			// These points form the outline of the region of interest: a vertical line at 0, a
			// drop at -100 down to 0.3, across to 50, and back up. The first point is corrected
			// after the axis is rescaled.
			line.Points.Add(new DataPoint(0, vAxis.Minimum));
			line.Points.Add(new DataPoint(0, 10));
			line.Points.Add(new DataPoint(-100, 10));
			line.Points.Add(new DataPoint(-100, 0.3));
			line.Points.Add(new DataPoint(50, 0.3));
			line.Points.Add(new DataPoint(50, 10));
			
			// The box and the "ml" title are used only for a 226 Hz tone. Any other frequency is
			// labelled mmho and drawn without the box.
			if (toneFrequency == 226)
			{
				// plot a line for the box around the region of interest
				chart1.Series.Add(line);
				
				vAxis.Title = "ml";
			}
			else { vAxis.Title = "mmho"; }
			
			if (testInformation != null)
			{
				// should we draw the check probe flag
				if ((testInformation.isAnyStatusSet(TympStateType.ProbeState)) && (testInformation.tick_initial > 10))
				{
					string probeText = Strings.Core.Texts.ProbeStateUnstable;
					if (testInformation.isStatusSet(TympStateType.Open)) { probeText = Strings.Core.Texts.ProbeStateOpen; }
					else if (testInformation.isStatusSet(TympStateType.Blocked)) { probeText = Strings.Core.Texts.ProbeStateBlocked; }
					
					chart1.Annotations.Add(new TextAnnotation() { TextPosition = new DataPoint(0, 2), Text=probeText, TextHorizontalAlignment = HorizontalAlignment.Center, TextVerticalAlignment = VerticalAlignment.Middle, Background = OxyColors.White });
				}
				
				// draw the ECV line for tym 226
				if ((testInformation.ECV != 0) && ((testInformation.TraceY.Count == 0) || toneFrequency == 226))
				{
					LineSeries ecvLine = new LineSeries
					{
						LineStyle = LineStyle.Solid,
						StrokeThickness = 4,
						Color = testInformation.tymp_type == TympType.TympL ? OxyColors.Blue : OxyColors.Red
					};
					ecvLine.Points.Add(new DataPoint(pressureMin+1, 0));
					ecvLine.Points.Add(new DataPoint(pressureMin+1, testInformation.ECV));
					
					chart1.Series.Add(ecvLine);
				}

				// nothing has to be drawn if the tympanometry is finished

				if (isTympDone)
				{
					// child arrows
					if ((childmode) && (phase != Phase.RampDown))
					{
						//annotation for arrow direction
						chart1.Annotations.Add(new Valmetix.Core.Charting.ImageAnnotationNoClip
						{
							ImageSource = childModeIncreasing,
							X = new PlotLength(testInformation.currentPressure, PlotLengthUnit.Data),
							Y = new PlotLength(vAxis.Minimum+0.01, PlotLengthUnit.Data),
							Width = new PlotLength(64, PlotLengthUnit.ScreenUnits),
							HorizontalAlignment = HorizontalAlignment.Center,
							VerticalAlignment = VerticalAlignment.Bottom
						});
					}
					else
					{
						// draw the line indicating the current pressure
						LineSeries pressureLine = new LineSeries
	                    {
							MarkerType = MarkerType.Square,
							MarkerSize = 2.0,
							MarkerFill = testInformation.tymp_type == Valmetix.TympType.TympL ? OxyColors.Blue : OxyColors.Red,
							LineStyle = LineStyle.Solid
	                    };
						pressureLine.Points.Add(new DataPoint(testInformation.currentPressure, vAxis.Minimum + 0.01));
						chart1.Series.Add(pressureLine);
					}
				}
				
				// build up the tympanogram data
				LineSeries ser = new LineSeries
                {
                    LineStyle = LineStyle.Solid,
                    StrokeThickness = 2,
                    Color = testInformation.tymp_type == TympType.TympL ? OxyColors.Blue : OxyColors.Red
                };

                for (int i = 0; i < testInformation.TraceY.Count; i++)
                {
					DataPoint point;
					
					// A pressure of Int16.MaxValue, or an ECV of zero, marks a sample that cannot
					// be plotted. An undefined DataPoint is added in its place so that the indices
					// stay aligned with TracedaPa and the line is broken at that spot.
					if ((testInformation.TracedaPa[i] != Int16.MaxValue) && (testInformation.ECV != 0))
					{
						// only draw the trace if the ECV is mmho
						if (toneFrequency == 226) { point = new DataPoint(testInformation.TracedaPa[i], testInformation.TraceY[i] - testInformation.ECV); }
						else { point = new DataPoint(testInformation.TracedaPa[i], testInformation.TraceY[i]); }
					}
					else { point = DataPoint.Undefined; }
					
                    ser.Points.Add(point);
                }
				chart1.Series.Add(ser);
				
				// child arrows
				if ((childmode) && (phase == Phase.RampDown))
				{
					// When the trace is empty, lastIdx is -1 and no arrow is drawn.
					int lastIdx = testInformation.TraceY.Count - 1;
					if (lastIdx >= 0)
					{
						//annotation for arrow direction
						chart1.Annotations.Add(new Valmetix.Core.Charting.ImageAnnotationNoClip
				        {
							ImageSource = childModeDecreasing,
				            X = new PlotLength(testInformation.TracedaPa[lastIdx], PlotLengthUnit.Data),
				            Y = new PlotLength(testInformation.TraceY[lastIdx] - (toneFrequency == 226 ? testInformation.ECV : 0), PlotLengthUnit.Data),
				            Width = new PlotLength(64, PlotLengthUnit.ScreenUnits),
				            HorizontalAlignment = HorizontalAlignment.Center,
				            VerticalAlignment = VerticalAlignment.Bottom
				        });
					}
				}
				
				// set the scale
				if (testInformation.TraceY.Count > 0) 
				{ 
					// At 226 Hz the ECV is subtracted so the scale follows the same compensated
					// values that the trace plots. At other tones the raw values are used.
					max = testInformation.TraceY.Max() - (toneFrequency == 226 ? testInformation.ECV : 0);
					min = testInformation.TraceY.Min() - (toneFrequency == 226 ? testInformation.ECV : 0);
				}
			}
			
			// set the limits on the scale: 1-5 - if the maximum isn't >2 then we lose the test box
			max = Math.Min(toneFrequency == 226 ? 5.0 : 15.0, max);
			max = Math.Max(toneFrequency == 226 ? 3.0 : 5.0, max);
			
			// The axis floor is never above zero, so a trace that is entirely positive still
			// starts at 0.
			min = Math.Min(0, min);
			
			// Rounds the top of the axis up to the next 0.5 step. With max 3.2 the value is 3.2 +
			// 0.5 - 0.2 = 3.5. When max is already a multiple of 0.5 it still moves up a full
			// step, so 3.0 gives 3.5.
			vAxis.Maximum = max + 0.5 - (max % 0.5);
			// The bottom is pushed 5% further below the lowest trace value so the curve does not
			// sit on the border. When min is 0 the axis starts at exactly 0.
			vAxis.Minimum = min * 1.05;
			
			// force the update to the axis on a DEC
			line.Points[0] = new DataPoint(0, vAxis.Minimum);
			
			// and draw it
			try { chart1.InvalidatePlot(false); } catch (System.ObjectDisposedException) { }
		}
		
		/// <summary>
		/// Draws the audiogram chart.
		/// </summary>
		/// <param name="chart1">Chart1.</param>
		/// <param name="ear">Ear.</param>
		/// <param name="active">If set to <c>true</c> active.</param>
		/// <param name="freq">Freq.</param>
		/// <param name="level">Level.</param>
		/// <param name="thresholds">Thresholds for types PureToneAirline, PureTonebone or SpeechAirlineConduction, more than 1 element means for SOISI test</param>
		/// <param name="toneOn">If set to <c>true</c> tone on.</param>
		/// <param name="limits">Limits.</param>
		public static void DrawAudiogramChart(PlotModel chart1, int ear, bool active, int? freq, int? level, SortedDictionary<int, int> thresholds = null, bool toneOn = false, Dictionary<int, int> limits = null)
		{
			if (chart1 == null) { return; }

			// The axis limits are widened by epsilon so that the gridlines and points at exactly
			// 0.125 kHz, 8 kHz, -10 dB and 100 dB are not clipped.
			double epsilon = 1e-6;
			double EndFrequency = 8.0 + epsilon;
			double startFreq = 0.125 - epsilon;
			
			// main graph plots
			if (chart1.Axes.Count != 2)
			{
				// clear out the previous series
				chart1.Axes.Clear();
				
				// Create a new senes - initialise it  with a binding for the legend - and its spline collection
				Valmetix.Core.Charting.AudiogramLogarithmicAxis horizontalAxis = new Valmetix.Core.Charting.AudiogramLogarithmicAxis
				{
					Position = AxisPosition.Bottom,
					MinorTickSize = 0,
					Minimum = startFreq,
					Maximum = EndFrequency,
					TitlePosition = 0.95,
					Title = "kHz",
					IsPanEnabled = false,
					IsZoomEnabled = false,
					MajorGridlineStyle = LineStyle.Solid,
					MajorGridlineColor = OxyColors.Black,
					MajorTickSize = 0,
				};
				chart1.Axes.Add(horizontalAxis);
				
				// StartPosition 1 and EndPosition 0 flip the axis so that -10 dB is at the top and
				// 100 dB is at the bottom, as an audiogram is read.
				LinearAxis verticalAxis = new LinearAxis
				{
					Position = AxisPosition.Left,
					MinorTickSize = 0,
					// we invert the axix by +100:-10
					Minimum = -(10.0 + epsilon),
					Maximum = 100.0 + epsilon,
					TitlePosition = 0.05,
					Title = "dB HL",
					IsPanEnabled = false,
					IsZoomEnabled = false,
					MajorGridlineStyle = LineStyle.Solid,
					MajorGridlineColor = OxyColors.Black,
					MajorStep = 10.0,
					MajorTickSize = 0,
					EndPosition = 0,
					StartPosition = 1,
				};
				chart1.Axes.Add(verticalAxis);
				
				// Set the background
				chart1.Background = OxyColors.White;
				chart1.PlotAreaBorderThickness = new OxyThickness(1, 0, 0, 1);
				chart1.PlotMargins = new OxyThickness(double.NaN, double.NaN, 3, double.NaN);

				// The area series is created only when the axes are first built. On later calls it
				// is taken from the chart and added back after the clear.
				AreaSeries audiogramBoneRangeSeries = new AreaSeries() {Color = OxyColors.LightGray, Color2 = OxyColors.Transparent, ConstantY2 = 100}; 
				audiogramBoneRangeSeries.Points.Add(new DataPoint(0.125, 100));
				audiogramBoneRangeSeries.Points.Add(new DataPoint(8.0, 100));
				chart1.Series.Add(audiogramBoneRangeSeries);
			}
			
			LinearAxis vAxis = chart1.Axes[1] as LinearAxis;
			// The area series is captured before Series.Clear, because it would otherwise be lost.
			AreaSeries audiogramRangeSeries = chart1.Series.OfType<AreaSeries>().FirstOrDefault();

			// clear the series and annotations
			chart1.Series.Clear();
			chart1.Annotations.Clear();
			
			// force all the requests to make sure we have the series and audiogram area on the chart
			if (audiogramRangeSeries != null)
			{
				chart1.Series.Add(audiogramRangeSeries);
			}
			
			// draw the acceptable limits - force the area graphics area
			if ((limits?.Count ?? 0) > 1)
			{
				audiogramRangeSeries?.Points.Clear();
				foreach (var item in limits)
				{
					audiogramRangeSeries?.Points.Add(new DataPoint(item.Key / 1000.0, item.Value));
				}
			}

			// draw the crosshair
			OxyColor crossHairColor = (ear == 1) ? OxyColors.Salmon : OxyColors.LightBlue;
			if (toneOn) {
				crossHairColor = (ear == 1) ? OxyColors.Red : OxyColors.Blue;
			}

			if (active)
			{
				// make sure we have some levels to work with
				if ((freq != null) && (level != null))
				{
					LineAnnotation xAnnotation = new LineAnnotation { Color = crossHairColor, 
																	  LineStyle = LineStyle.Solid, 
																	  StrokeThickness = 5, 
																	  X = freq.Value * 0.001,
																	  Type = LineAnnotationType.Vertical,
					};
					LineAnnotation yAnnotation = new LineAnnotation { Color = crossHairColor, 
																      LineStyle = LineStyle.Solid, 
																	  StrokeThickness = 5, 
																	  Y = level.Value,
																	  Type = LineAnnotationType.Horizontal,
					};
					
					chart1.Annotations.Add(xAnnotation);
					chart1.Annotations.Add(yAnnotation);
				}
			}

			// draw the thresholds if they exist and are valid
			// Add the horizontal line at 0 (starting)
			chart1.Series.Add(new LineSeries {
				LineStyle = LineStyle.Solid, 
				Color = OxyColors.Black, 
				StrokeThickness = 2, 
				Points = {
					new DataPoint(Global.audiogramFrequencies.First() * 0.001, 0),
					new DataPoint(Global.audiogramFrequencies.Last() * 0.001, 0),
				}
			});

			// check the preferences to see how we need to show any thresholds
			if (thresholds != null) {
				// SOISI test means we have to securely idenfity which series we draw on
				LineSeries aSeries = null;
				int threshold = 0;

				// The keys come out in ascending order from the SortedDictionary. A new trace is
				// started when a frequency is more than double the previous one. The first key
				// always starts a trace, because threshold begins at 0, which guarantees that
				// aSeries is not null for any positive key.
				foreach (int freqKey in thresholds.Keys) {
					// a SOISI test may produce duplicated frequencies
					if (freqKey > 2 * threshold) {
						aSeries = makeNewAudioTrace(chart1, ear);
					}

					// Frequencies are converted from Hz to kHz so that they match the horizontal
					// axis.
					aSeries.Points.Add(new DataPoint(freqKey / 1000.0, thresholds[freqKey]));
					threshold = freqKey;
				}
			}

			// print it
			try { chart1.InvalidatePlot(false); } catch (System.ObjectDisposedException ) { }
		}

		/// <summary>
		/// Adds the threshold series for the left and right ear - color it with the specific marker.
		/// </summary>
		/// <returns>A new audiogram line series to be filled up with points.</returns>
		/// <param name="chart">Chart.</param>
		/// <param name="ear">Ear.</param>
		private static LineSeries makeNewAudioTrace(PlotModel chart, int ear) {
			// Ear 1 is drawn in red with the Circle marker. Any other value is drawn in blue
			// with the Cross marker.
			OxyColor earColor = (ear == 1) ? OxyColors.Red : OxyColors.Blue;
			
			Valmetix.Core.Charting.AudiogramLineSeries aSeries = new Valmetix.Core.Charting.AudiogramLineSeries { LineStyle = LineStyle.Solid, 
														   Color = earColor,
                                                           StrokeThickness = 2,
														   AudioMarkerType = (ear == 1 ? Valmetix.Core.Charting.AudioMarkerType.Circle : Valmetix.Core.Charting.AudioMarkerType.Cross),
                                                           MarkerSize = 6.0,
                                                           MarkerFill = OxyColors.White,
                                                           MarkerStroke = earColor,
                                                           MarkerStrokeThickness = 3.0,
            };

			chart.Series.Add(aSeries);
			return aSeries;
		}

		/// <summary>
		/// Setups the reflex chart axes.
		/// </summary>
		/// <param name="chart">Chart.</param>
		public static void SetupReflexChartAxis(PlotModel chart)
		{
			// The axes are built only once. A change to reflexGraphInverted therefore takes effect
			// only after the chart's axes have been cleared.
			if (chart.Axes.Count != 2)
			{
				// clear out the previous series
				chart.Axes.Clear();
				
				// Create a new series - initialise it  with a binding for the legend - and its spline collection
				LinearAxis horizontalAxis = new LinearAxis
				{
					Position = AxisPosition.Bottom,
					MinorTickSize = 0,
					MajorStep = Tympanogram.ReflexEndTick / 1000.0,
					Minimum = 0.0,
					Maximum = 8 * Tympanogram.ReflexEndTick / 1000.0,
					TextColor = OxyColors.White,
					IsPanEnabled = false,
					IsZoomEnabled = false,
				};
				chart.Axes.Add(horizontalAxis);
				
				bool invertGraph = reflexGraphInverted;
				LinearAxis verticalAxis = new LinearAxis
				{
					EndPosition = invertGraph ? 0 : 1,
					StartPosition = invertGraph ? 1 : 0,
					Position = AxisPosition.Left,
					MinorTickSize = 0,
					Minimum = -0.15,
					Maximum = 0.25,
					MajorStep = 0.05,
					TitlePosition = invertGraph ? 0.05 : 0.95,
					Title = "ml",
					IsPanEnabled = false,
					IsZoomEnabled = false,
				};
				chart.Axes.Add(verticalAxis);
				
				// Set the background
				chart.Background = OxyColors.White;
				chart.PlotAreaBorderThickness = new OxyThickness(1, 0, 0, 1);
				
				try { chart.InvalidatePlot(false); } catch (System.ObjectDisposedException ) { }
			}
		}
		
		
		/// <summary>
		/// Draws the reflex chart.
		/// </summary>
		/// <param name="chart">Chart.</param>
		/// <param name="reflexes">Reflexes.</param>
		public static void DrawReflexChart(PlotModel chart, List<Tympanogram> reflexes)
		{
			if (chart == null) { return; }

			SetupReflexChartAxis(chart);
			
			// clear the graph
			chart.Series.Clear();
			chart.Annotations.Clear();
			
			double offset = 0.0;
			double isStimY = -0.035;	// 35
			double levelY = -0.055;		// 55
			double threshY = 0.02;

			// The threshold line uses the settings of the first reflex only. When there are no
			// reflexes, it stays at 0.02.
			if (reflexes.Count > 0) { threshY = reflexes[0].settings.reflex_thres; }

			// add the threshold line
			chart.Series.Add(new LineSeries
			{
				LineStyle = LineStyle.Dash,
				Color = OxyColors.LightGray,
				StrokeThickness = 1,
				Points = {
				              new DataPoint(0, 0),
				              new DataPoint(8 * Tympanogram.ReflexEndTick / 1000.0, 0),
				}
			});
			chart.Series.Add(new LineSeries
				{
					LineStyle = LineStyle.Dash,
					Color = OxyColors.LightGray,
					StrokeThickness = 1,
					Points = {
				    	new DataPoint(0, threshY),
				        new DataPoint(8 * Tympanogram.ReflexEndTick / 1000.0, threshY),
					}
				}
			);
			
			foreach (Tympanogram reflex in reflexes)
			{
				bool levelFlag = true;
				OxyColor earColor = (reflex.tymp_type == TympType.ReflexR) ? OxyColors.Blue : OxyColors.Red;

				// indicate a failure of check probe if we have one
				if ((reflex.isAnyStatusSet(TympStateType.ProbeState)) && (reflex.tick_initial > 20))
				{
					string probeText = Strings.Core.Texts.ProbeStateUnstable;
					if (reflex.isStatusSet(TympStateType.Open)) { probeText = Strings.Core.Texts.ProbeStateOpen; }
					else if (reflex.isStatusSet(TympStateType.Blocked)) { probeText = Strings.Core.Texts.ProbeStateBlocked; }
					
					chart.Annotations.Add(new TextAnnotation() { TextPosition = new DataPoint(offset+0.5, 0), Text=probeText, TextHorizontalAlignment = HorizontalAlignment.Left, TextVerticalAlignment = VerticalAlignment.Middle, Background = OxyColors.White });
					
					// ensure we only add it once
					reflex.setStatus(TympStateType.ProbeState, false);
				}
				
				// build up the stimulus sent data
				LineSeries stimSeries = new LineSeries
                {
                    LineStyle = LineStyle.Solid,
                    StrokeThickness = 2,
                    Color = OxyColors.Black
                };

                for (int i = 0; i < reflex.TraceIsStimOn.Count; i++)
                {
                    if (reflex.TraceIsStimOn[i])
                    {
						// Ticks are measured from the start of the reflex and converted from
						// milliseconds to seconds. They are then shifted by offset so that each
						// reflex gets its own window.
						double xVal = offset + (reflex.TraceTick[i] - reflex.tick_initial) / 1000.0;
                        stimSeries.Points.Add(new DataPoint(xVal, isStimY));
						
						// The stimulus level label is added once per reflex, placed just after the
						// first tick where the stimulus is on.
						if (levelFlag)
						{
							chart.Annotations.Add(new TextAnnotation() { TextPosition = new DataPoint(xVal + 0.5, levelY), Text=reflex.level.ToString(), TextHorizontalAlignment = HorizontalAlignment.Center, TextVerticalAlignment = VerticalAlignment.Middle, Stroke = OxyColors.Transparent });
							levelFlag = false;
						}
                    }
                }
				chart.Series.Add(stimSeries);
				
				// build the deflection threshold
				if (reflex.isStatusSet(TympStateType.ReflexDetected))
				{
					chart.Annotations.Add(new RectangleAnnotation() { MinimumX = offset + Tympanogram.ReflexEndTick * 0.8 / 1000.0, MinimumY = 0.2, MaximumX = offset + Tympanogram.ReflexEndTick * 0.9 / 1000.0, MaximumY = 0.22, Fill=OxyColors.Green, Stroke = OxyColors.Green, StrokeThickness = 1 } );
					chart.Annotations.Add(new TextAnnotation() { TextPosition = new DataPoint(offset + (Tympanogram.ReflexOnsetTick + Tympanogram.ReflexOnTicks / 2) / 1000.0, 0.21), Text=reflex.deflection.ToString("0.000"), TextHorizontalAlignment = HorizontalAlignment.Center, TextVerticalAlignment = VerticalAlignment.Middle, Stroke = OxyColors.Transparent, TextColor=earColor } );
				}
				
				// build up the ipsi/contra data
                LineSeries dataSeries = new LineSeries
                {
                    LineStyle = LineStyle.Solid,
                    StrokeThickness = 2,
                    Color = earColor
                };

                for (int i = 0; i < reflex.TraceTick.Count; i++)
                {
					if (reflex.ECV != 0)
					{
						// The value is plotted as ECV minus the reading. With an ECV of zero, no
						// points are drawn for that reflex.
						dataSeries.Points.Add(new DataPoint(offset+(reflex.TraceTick[i] - reflex.tick_initial) / 1000.0, reflex.ECV - reflex.TraceY[i]));
					}
                }
                chart.Series.Add(dataSeries);
				
				// Each reflex advances one ReflexEndTick window to the right. Only eight windows
				// fit on the axis.
				offset += Tympanogram.ReflexEndTick / 1000.0;
			}
			
			try { chart.InvalidatePlot(true); } catch (System.ObjectDisposedException ) { }
		}
		
		/// <summary>
		/// Draws the simple reflex chart.
		/// </summary>
		/// <param name="chart">Chart.</param>
		/// <param name="reflex">Reflex.</param>
		public static void DrawSimpleReflex(PlotModel chart, Tympanogram reflex)
		{
			// The axes are built anew on every call, replacing those of an earlier call.
			if (chart == null) { return; }

			chart.Axes.Clear();

			LinearAxis horizAxis = new LinearAxis
	         {
				Position = AxisPosition.Bottom,
				MinorTickSize = 0,
				MajorTickSize = 0,
				Minimum = 0,
				Maximum = Tympanogram.ReflexEndTick / 1000.0,
				IsPanEnabled = false,
				IsZoomEnabled = false,
				FontSize = 0,
	         };
			chart.Axes.Add(horizAxis);

			bool invertGraph = reflexGraphInverted;
			LinearAxis vertAxis = new LinearAxis
	         {
				EndPosition = invertGraph ? 0 : 1,
				StartPosition = invertGraph ? 1 : 0,
				Position = AxisPosition.Left,
				MinorTickSize = 0,
				MajorTickSize = 0,
				Minimum = -0.15,
				Maximum = 0.25,
				IsPanEnabled = false,
				IsZoomEnabled = false,
				FontSize = 0,
	         };
			chart.Axes.Add(vertAxis);
			
			// When reflex is null, the chart keeps its axes but its series and annotations are
			// left unchanged.
			if (reflex == null) { return; }
			
			chart.Series.Clear();
			chart.Annotations.Clear();
			
			double offset = 0.0;
			double isStimY = -0.035;	// 35
			double levelY = -0.055;		// 55
			double threshY = reflex.settings.reflex_thres;
			
			// add the threshold line
			chart.Series.Add(new LineSeries
                             {
                             LineStyle = LineStyle.Dash,
                             Color = OxyColors.LightGray,
                             StrokeThickness = 1,
                             Points = {
                             new DataPoint(0, 0),
                             new DataPoint(8 * Tympanogram.ReflexEndTick / 1000.0, 0),
                             }
                             });
			chart.Series.Add(new LineSeries
                             {
                             LineStyle = LineStyle.Dash,
                             Color = OxyColors.LightGray,
                             StrokeThickness = 1,
                             Points = {
                             new DataPoint(0, threshY),
                             new DataPoint(8 * Tympanogram.ReflexEndTick / 1000.0, threshY),
                             }
                             }
			                 );
			
			Tympanogram t = reflex;
			
			bool levelFlag = true;
			OxyColor earColor = (t.tymp_type == TympType.ReflexR) ? OxyColors.Blue : OxyColors.Red;
			
			// build up the stimulus sent data
			LineSeries stimSeries = new LineSeries
		        {
		        LineStyle = LineStyle.Solid,
		        StrokeThickness = 2,
		        Color = OxyColors.Black
			};
			
			for (int i = 0; i < t.TraceIsStimOn.Count; i++)
			{
				if (t.TraceIsStimOn[i])
				{
					double xVal = offset + (t.TraceTick[i] - t.tick_initial) / 1000.0;
					stimSeries.Points.Add(new DataPoint(xVal, isStimY));
				}
			}
			chart.Series.Add(stimSeries);
			
			// build the deflection threshold - add the level to the trace for the given level
			if (t.isStatusSet(TympStateType.ReflexDetected))
			{
				chart.Annotations.Add(new RectangleAnnotation() { MinimumX = offset + Tympanogram.ReflexEndTick * 0.8 / 1000.0, MinimumY = 0.2, MaximumX = offset + Tympanogram.ReflexEndTick * 0.9 / 1000.0, MaximumY = 0.22, Fill=OxyColors.Green, Stroke = OxyColors.Green, StrokeThickness = 1 } );
				chart.Annotations.Add(new TextAnnotation() { TextPosition = new DataPoint(offset + (Tympanogram.ReflexOnsetTick + Tympanogram.ReflexOnTicks / 2) / 1000.0, 0.21), Text=t.deflection.ToString("0.000"), TextHorizontalAlignment = HorizontalAlignment.Center, TextVerticalAlignment = VerticalAlignment.Middle, Stroke = OxyColors.Transparent, TextColor=earColor } );
            }

			// build up the ipsi/contra data
			LineSeries dataSeries = new LineSeries
                                    {
									    LineStyle = LineStyle.Solid,
                                        StrokeThickness = 2,
                                        Color = earColor
									};
			
			for (int i = 0; i < t.TraceTick.Count; i++)
			{
				if (t.ECV != 0)
				{
					dataSeries.Points.Add(new DataPoint(offset+(t.TraceTick[i] - t.tick_initial) / 1000.0, t.ECV - t.TraceY[i]));
				}
			}
			chart.Series.Add(dataSeries);
			
			try { chart.InvalidatePlot(true); } catch (System.ObjectDisposedException ) { }
		}
	}
}
