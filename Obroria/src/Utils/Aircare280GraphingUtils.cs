/*
 * Turns daily VOC sensor readings into chart points and line colors for an air-quality history
 * graph. BuildAircareHistoryDataPoints flattens the readings into points, and can pass them to
 * InsertDatapointAtColorTransitionThresholds, which adds interpolated points where the line
 * crosses into another band. BuildAircareLineColors then gives each point a color. Both color
 * steps call GetColorForAirQuality, whose separate entry and exit thresholds make a point's color
 * depend on the previous color as well as its value.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using ReactiveUI;
using Obroria.Models;
using Obroria.RobotCore.Api.Client.Models;
using Xamarin.Forms;

namespace Obroria.Utils
{
    public static class Aircare280GraphingUtils
    {
        public static readonly Color POOR_AIR_QUALITY_COLOR = ObroriaColor.RedGradientStart;
        public static readonly Color MODERATE_AIR_QUALITY_COLOR = ObroriaColor.WarnYellow;
        public static readonly Color GOOD_AIR_QUALITY_COLOR = ObroriaColor.PaleSkyBlue;
        /// <summary>
        /// Entering a worse band uses the entrance value and leaving it uses the exit value: yellow
        /// turns red at 2, but red stays red until the value drops below 1.
        /// </summary>
        public static readonly int WORSENING_VOC_ENTRANCE_THRESHOLD_POOR = 2;
        public static readonly int IMPROVING_VOC_EXIT_THRESHOLD_POOR = 1;
        public static readonly int WORSENING_VOC_ENTRANCE_THRESHOLD_MODERATE = 1;
        public static readonly int IMPROVING_VOC_EXIT_THRESHOLD_MODERATE = 0;

        public static List<HistoryChartDataPoint> BuildAircareHistoryDataPoints(List<Sensors> aircareSensorData, bool shouldGenerateTransitionPoints)
        {
            List<HistoryChartDataPoint> historyDataPoints = new List<HistoryChartDataPoint>();

            foreach (var dayItem in aircareSensorData)
            {
                // The null-conditional test also skips a null day entry, and a day with no
                // readings adds no points.
                if (dayItem?.VocSensorData != null && dayItem?.VocSensorData.Count > 0)
                {
                    foreach (SensorData vocData in dayItem.VocSensorData)
                    {
                        // SpecifyKind only relabels the time as local; the clock value is not
                        // shifted.
                        DateTime correctedLocalTime = DateTime.SpecifyKind(vocData.EventTime, DateTimeKind.Local);

                        // A missing reading becomes -1 rather than null, so it keeps a place on
                        // the chart and later falls in the good band.
                        if (!vocData.VocLevel.HasValue)
                        {
                            historyDataPoints.Add(new HistoryChartDataPoint
                            {
                                PointValue = -1,
                                PointTime = correctedLocalTime
                            });
                        }
                        else if (vocData.VocLevel.Value > WORSENING_VOC_ENTRANCE_THRESHOLD_POOR)
                        {
                            // Cap at top threshold
							historyDataPoints.Add(new HistoryChartDataPoint
							{
								PointValue = WORSENING_VOC_ENTRANCE_THRESHOLD_POOR,
								PointTime = correctedLocalTime
							});
                        } else
                        {
                            // Values up to 2 are kept as they are: 1 stays 1, while a 5 was stored
                            // as 2 by the branch above.
                            historyDataPoints.Add(new HistoryChartDataPoint
                            {
                                PointValue = vocData.VocLevel.Value,
                                PointTime = correctedLocalTime
                            });
						}
                    }
                }
            }

            // Without transition points the list holds exactly one point per reading, in input
            // order.
            if (shouldGenerateTransitionPoints)
                return InsertDatapointAtColorTransitionThresholds(historyDataPoints);
            else
                return historyDataPoints;
        }

        /// <summary>
        /// Returns one color per point plus a trailing green, so the list is one longer than data.
        /// A valued point is colored from its value and the previous color. A null point adds green
        /// and clears the previous color, so the next point is colored from its value alone.
        /// </summary>
        public static List<Color> BuildAircareLineColors(List<HistoryChartDataPoint> data)
        {
            List<Color> historyLineColors = new List<Color>();

            Color? prevColor = null;

            for (int i = 0; i < data.Count; i++)
            {
                if (data[i].PointValue.HasValue)
                {
                    int currentPpmValue = data[i].PointValue.Value;

                    prevColor = GetColorForAirQuality(currentPpmValue, prevColor);

                    historyLineColors.Add(prevColor.Value);
                }
                else
                {
                    prevColor = null;
                    historyLineColors.Add(Color.Green);
                }
            }

            historyLineColors.Add(Color.Green);

            return historyLineColors;
        }

        /// <summary>
        /// Copies data in order, and before a point inserts generated points where the segment from
        /// the previous input point crosses a band threshold. A point without a value is copied
        /// with no inserts and leaves the tracked color unchanged. Empty input returns an empty
        /// list.
        /// </summary>
        public static List<HistoryChartDataPoint> InsertDatapointAtColorTransitionThresholds(List<HistoryChartDataPoint> data)
        {
            List<HistoryChartDataPoint> graphData = new List<HistoryChartDataPoint>();
            Color prevLineColor = GOOD_AIR_QUALITY_COLOR;

            for (int i = 0; i < data.Count; i ++)
            {
				// ! SPECIAL EDGE CASE !
				// The first point has no previous point, so its color comes from its value alone.
				if (i == 0)
                {
	                prevLineColor = GetColorForAirQuality(data[0].PointValue, null);
	                graphData.Add(data[0]);
                    continue;
				}

                // Example: previous 0 in good and current 3 match the second branch. That adds
                // points at values 2 and 3, both on the same segment, ahead of the current point.
                if (data[i].PointValue.HasValue)
                {
                    int currentPpmValue = data[i].PointValue.Value;
                    // The previous value comes from the input list, never from generated points,
                    // and counts as 0 when it is null.
                    int prevPpmValue = data[i - 1].PointValue.GetValueOrDefault();

                    // WORSENING INTO POOR FROM MODERATE (Graph Line Yellow->Red)
                    if (prevPpmValue < WORSENING_VOC_ENTRANCE_THRESHOLD_POOR
                        && currentPpmValue > WORSENING_VOC_ENTRANCE_THRESHOLD_POOR
                        && prevLineColor == MODERATE_AIR_QUALITY_COLOR)
                    {
                        // Add worsening point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], WORSENING_VOC_ENTRANCE_THRESHOLD_POOR + 1));
                    }

                    // WORSENING INTO MODERATE INTO POOR FROM GOOD (Graph Line Green->Yellow->Red)
                    else if (prevPpmValue < WORSENING_VOC_ENTRANCE_THRESHOLD_POOR
                             && currentPpmValue > WORSENING_VOC_ENTRANCE_THRESHOLD_POOR
                             && prevLineColor == GOOD_AIR_QUALITY_COLOR)
                    {
                        // Add worsening point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], WORSENING_VOC_ENTRANCE_THRESHOLD_MODERATE + 1));

                        // Add worsening point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], WORSENING_VOC_ENTRANCE_THRESHOLD_POOR + 1));
                    }

                    // WORSENING INTO MODERATE FROM GOOD (Graph Line Green->Yellow)
                    else if (prevPpmValue < WORSENING_VOC_ENTRANCE_THRESHOLD_MODERATE
                             && currentPpmValue > WORSENING_VOC_ENTRANCE_THRESHOLD_MODERATE
                             && prevLineColor == GOOD_AIR_QUALITY_COLOR)
                    {
                        // Add worsening point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], WORSENING_VOC_ENTRANCE_THRESHOLD_MODERATE + 1));
                    }

                    // IMPROVING FROM POOR INTO Graphing into GOOD (Graph Line Red->Green)
                    else if (prevPpmValue > IMPROVING_VOC_EXIT_THRESHOLD_POOR
                             && currentPpmValue < IMPROVING_VOC_EXIT_THRESHOLD_MODERATE
                             && prevLineColor == POOR_AIR_QUALITY_COLOR)
                    {
                        // Add improving point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], IMPROVING_VOC_EXIT_THRESHOLD_POOR - 1));

                        // Add improving point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], IMPROVING_VOC_EXIT_THRESHOLD_MODERATE - 1));
                    }

                    // IMPROVING INTO MODERATE INTO GOOD (Graph Line Red->Moderate(Yellow)->Good(Green))
                    else if (prevPpmValue > IMPROVING_VOC_EXIT_THRESHOLD_POOR
                             && currentPpmValue < IMPROVING_VOC_EXIT_THRESHOLD_POOR
                             && prevLineColor == POOR_AIR_QUALITY_COLOR)
                    {
                        // Add improving point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], IMPROVING_VOC_EXIT_THRESHOLD_POOR - 1));
                    }

                    // IMPROVING INTO GOOD (Graph Line Moderate->Good)
                    else if (prevPpmValue > IMPROVING_VOC_EXIT_THRESHOLD_MODERATE
                             && currentPpmValue < IMPROVING_VOC_EXIT_THRESHOLD_MODERATE
                             && prevLineColor == MODERATE_AIR_QUALITY_COLOR)
                    {
                        // Add improving point
                        graphData.Add(CreatePointBetween(data[i - 1], data[i], IMPROVING_VOC_EXIT_THRESHOLD_MODERATE - 1));
                    }

                    // This runs after the inserts, so the next point's checks see this point's
                    // band.
                    prevLineColor = GetColorForAirQuality(currentPpmValue, prevLineColor);
                }

				graphData.Add(data[i]);
			}

            return graphData;
        }

        /// <summary>
        /// Returns the slope in value per day, because ToOADate gives time in days. Example: going
        /// from 0 to 3 over one hour gives 3 / (1/24) = 72. Missing values count as 0.
        /// </summary>
        private static double GetHistoryChartLineSlope(HistoryChartDataPoint point1, HistoryChartDataPoint point2)
        {
            double point1PpmValue = point1.PointValue.GetValueOrDefault();
            double point2PpmValue = point2.PointValue.GetValueOrDefault();

            double point1XValue = point1.PointTime.ToOADate();
            double point2XValue = point2.PointTime.ToOADate();

            double deltaY = point2PpmValue - point1PpmValue;
            double deltaX = point2XValue - point1XValue;

            return deltaY / deltaX;
        }

        /// <summary>
        /// Solves the segment's line for when it reaches pointPpmValue, as time = (target - value1)
        /// / slope + time1. Example: 0 at 10:00 and 3 at 11:00 with target 2 gives 2/72 day, which
        /// is 40 minutes, so 10:40.
        /// </summary>
        private static HistoryChartDataPoint CreatePointBetween(HistoryChartDataPoint point1, HistoryChartDataPoint point2, int pointPpmValue)
        {
            HistoryChartDataPoint newPoint = new HistoryChartDataPoint
            {
                PointValue = pointPpmValue,
                GeneratedForTransition = true
            };

            int currentPpmValue = point1.PointValue.HasValue ? point1.PointValue.Value : 0;
            
            double x1 = point1.PointTime.ToOADate();
            double slope = GetHistoryChartLineSlope(point1, point2);
            // When both values are equal the line never reaches the target, so this default puts
            // the point 30 minutes after point1.
            double y1 = (point1.PointTime.AddMinutes(30)).ToOADate();

            // If the slope is 0, the point is placed 30 minutes after point 1
            if (slope != 0)
            {
                y1 = ((pointPpmValue - currentPpmValue) / slope) + x1;
            }

            // FromOADate returns a time of Unspecified kind, unlike the Local times built from
            // readings.
            newPoint.PointTime = DateTime.FromOADate(y1);

            return newPoint;
        }

        /// <summary>
        /// Without both a previous color and a value, the value alone decides: 2 or more is poor, 1
        /// is moderate, and anything else, null included, is good. With both present, the current
        /// band holds: poor stays while the value is at least 1, and moderate stays while it is at
        /// least 0.
        /// </summary>
        public static Color GetColorForAirQuality(int? ppmValue, Color? previousColor)
        {
	        Color currentColor = GOOD_AIR_QUALITY_COLOR;

			// If we have a previous color, we check for worsening / improvement vs. just the value itself.
			if (previousColor.HasValue && ppmValue.HasValue)
	        {
				Color prevColor = previousColor.Value;

				// After poor, a value of 1 stays poor. After good or moderate, 1 is not enough,
				// and it takes 2 to become poor.
				if (prevColor == POOR_AIR_QUALITY_COLOR && ppmValue.Value >= IMPROVING_VOC_EXIT_THRESHOLD_POOR 
                    || (prevColor != POOR_AIR_QUALITY_COLOR && ppmValue.Value >= WORSENING_VOC_ENTRANCE_THRESHOLD_POOR))
				{
					currentColor = POOR_AIR_QUALITY_COLOR;
				}
				else if (prevColor == MODERATE_AIR_QUALITY_COLOR && ppmValue.Value >= IMPROVING_VOC_EXIT_THRESHOLD_MODERATE
                         || (prevColor != MODERATE_AIR_QUALITY_COLOR && ppmValue.Value >= WORSENING_VOC_ENTRANCE_THRESHOLD_MODERATE))
				{
					// After moderate, 0 stays moderate and only a negative value such as the -1
					// gap marker gives good. After poor, 0 drops straight to good.
					currentColor = MODERATE_AIR_QUALITY_COLOR;
				}
			} 
			// No previous color -- usually the first datapoint
			else {
				if (ppmValue.HasValue)
				{
					if (ppmValue.Value >= WORSENING_VOC_ENTRANCE_THRESHOLD_POOR)
					{
						currentColor = POOR_AIR_QUALITY_COLOR;
					}
					else if (ppmValue.Value >= WORSENING_VOC_ENTRANCE_THRESHOLD_MODERATE)
					{
						currentColor = MODERATE_AIR_QUALITY_COLOR;
					}
				}
			}

	        return currentColor;
        }
    }
}
