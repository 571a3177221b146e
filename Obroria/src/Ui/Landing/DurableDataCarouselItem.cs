/*
 * Turns raw lifetime numbers for one device into display-ready text, icons and unit labels for the
 * columns of a landing carousel card, choosing the layout from the device's ModelType. The
 * constructor stores the string provider and device helper, sets the name properties, then hands
 * the three raw values to GetAndSetDataIconsAndStrings. That method fills the column properties
 * directly and calls GetDescriptor for unit labels, GetFormattedSummaryAverageMinutes for average
 * minutes, and SetSummaryDuration and SetSummaryDistance for the default layout. Each property
 * raises a change notification through ReactiveUI's RaiseAndSetIfChanged only when its value
 * actually changes.
 */
using System;
using ReactiveUI;
using Obroria.RobotCore.Content.Models;
using Obroria.Ui.Models;
using Xamarin.Forms;
using Obroria.Utils;
using Obroria.Internationalization;
using Obroria.ViewModels;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Extensions;
using Obroria.RobotCore.Models;

namespace Obroria.Ui.Landing
{
    public class DurableDataCarouselItem : ReactiveObject
    {
        /// <summary>
        /// Used to turn minute totals into hours, and as the threshold above which a duration is
        /// shown in hours.
        /// </summary>
        private const int MINUTES_PER_HOUR = 60;
        /// <summary>
        /// Used to switch an hour total to days once it reaches a full day.
        /// </summary>
        private const int HOURS_PER_DAY = 24;

        private string _thingName;
        private readonly IXamarinFormsDevice _xamarinFormsDevice;
        private readonly IStringProvider _stringProvider;
        private string _durableName;
        private string _columnOneValue;
        private string _columnTwoValue;
        private string _columnThreeValue;
        private ImageSource _columnOneIcon;
        private ImageSource _columnTwoIcon;
        private ImageSource _columnThreeIcon;
        private string _columnOneDescriptor;
        private string _columnOneTitleDescriptor;
        private string _columnTwoDescriptor;
        private string _columnTwoTitleDescriptor;
        private string _columnThreeDescriptor;
        /// <summary>
        /// True for the air layouts, which fill only columns one and two and leave every
        /// column-three property unset.
        /// </summary>
        private bool _twoColumnCard;
        private ModelType _durableModelType;

        public string ThingName
        {
            get => _thingName;
            set => this.RaiseAndSetIfChanged(ref _thingName, value);
        }

        public string DurableName
        {
            get => _durableName;
            set => this.RaiseAndSetIfChanged(ref _durableName, value);
        }

        public string ColumnOneValue
        {
            get => _columnOneValue;
            set => this.RaiseAndSetIfChanged(ref _columnOneValue, value);
        }

        public string ColumnTwoValue
        {
            get => _columnTwoValue;
            set => this.RaiseAndSetIfChanged(ref _columnTwoValue, value);
        }

        public string ColumnThreeValue
        {
            get => _columnThreeValue;
            set => this.RaiseAndSetIfChanged(ref _columnThreeValue, value);
        }

        public ImageSource ColumnOneIcon
        {
            get => _columnOneIcon;
            set => this.RaiseAndSetIfChanged(ref _columnOneIcon, value);
        }

        public ImageSource ColumnTwoIcon
        {
            get => _columnTwoIcon;
            set => this.RaiseAndSetIfChanged(ref _columnTwoIcon, value);
        }

        public ImageSource ColumnThreeIcon
        {
            get => _columnThreeIcon;
            set => this.RaiseAndSetIfChanged(ref _columnThreeIcon, value);
        }

        public string ColumnOneDescriptor
        {
            get => _columnOneDescriptor;
            set => this.RaiseAndSetIfChanged(ref _columnOneDescriptor, value);
        }

        public string ColumnOneTitleDescriptor
        {
            get => _columnOneTitleDescriptor;
            set => this.RaiseAndSetIfChanged(ref _columnOneTitleDescriptor, value);
        }

        public string ColumnTwoDescriptor
        {
            get => _columnTwoDescriptor;
            set => this.RaiseAndSetIfChanged(ref _columnTwoDescriptor, value);
        }

        public string ColumnTwoTitleDescriptor
        {
            get => _columnTwoTitleDescriptor;
            set => this.RaiseAndSetIfChanged(ref _columnTwoTitleDescriptor, value);
        }

        public string ColumnThreeDescriptor
        {
            get => _columnThreeDescriptor;
            set => this.RaiseAndSetIfChanged(ref _columnThreeDescriptor, value);
        }

        public bool IsTwoColumnCard
        {
            get => _twoColumnCard;
            set => this.RaiseAndSetIfChanged(ref _twoColumnCard, value);
        }

        public ModelType DurableModelType
        {
            get => _durableModelType;
            set => this.RaiseAndSetIfChanged(ref _durableModelType, value);
        }

        public DurableDataCarouselItem(string thingName,
                                       string durableName,
                                       ModelType modelType,
                                       double columnOneValue,
                                       double columnTwoValue,
                                       double columnThreeValue,
                                       UnitsOfMeasure unitsOfMeasure,
                                       IStringProvider stringProvider,
                                       IXamarinFormsDevice xamarinFormsDevice)
        {
            // The two services must be assigned before GetAndSetDataIconsAndStrings runs, because
            // it calls both of them; moving these lines below that call would leave them null
            // there.
            _xamarinFormsDevice = xamarinFormsDevice;
            _stringProvider = stringProvider;
            ThingName = thingName;
            DurableModelType = modelType;
            DurableName = durableName;
            GetAndSetDataIconsAndStrings(DurableModelType, columnOneValue, columnTwoValue, columnThreeValue, unitsOfMeasure);
        }

        /// <summary>
        /// Each branch sets icons, values and descriptors for its layout, and both CrossWave models
        /// share one branch. A zero value becomes the empty label of the matching history view
        /// model instead of the digit 0.
        /// </summary>
        private void GetAndSetDataIconsAndStrings(ModelType modelType,
                                                  double columnOneValue,
                                                  double columnTwoValue,
                                                  double columnThreeValue,
                                                  UnitsOfMeasure unitsOfMeasure)
        {
            switch (modelType)
            {
                case ModelType.CrossWave3:
                case ModelType.CrossWaveX7:
                    ColumnOneIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_clean_stars");
                    ColumnTwoIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_rinse");
                    ColumnThreeIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_time");
                    // The zero check uses the raw value, so a value such as 0.4 is not treated as
                    // empty and is shown as "0". Math.Round defaults to rounding halves to even,
                    // so 2.5 shows as "2".
                    ColumnOneValue = columnOneValue.Equals(0d) ? ProductControlHistoryViewModel.EmptyLabelText : Math.Round(columnOneValue, 0).ToString();
                    ColumnTwoValue = columnTwoValue.Equals(0d) ? ProductControlHistoryViewModel.EmptyLabelText : Math.Round(columnTwoValue, 0).ToString();
                    // Unlike the whole-number counts, average minutes may keep one decimal; see
                    // GetFormattedSummaryAverageMinutes.
                    ColumnThreeValue = GetFormattedSummaryAverageMinutes(columnThreeValue);
                    ColumnOneDescriptor = GetDescriptor(MeasurementType.CleanCount, columnOneValue);
                    ColumnTwoDescriptor = GetDescriptor(MeasurementType.RinseCount, columnTwoValue);
                    ColumnThreeDescriptor = GetDescriptor(MeasurementType.AverageMinutes, columnThreeValue);
                    IsTwoColumnCard = false;
                    break;
                case ModelType.Air320:
                    // The run time arrives in minutes and is converted to hours here, before the
                    // descriptor is chosen.
                    columnTwoValue /= MINUTES_PER_HOUR;
                    ColumnOneIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_avg_air_quality");
                    ColumnTwoIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_time");
                    ColumnOneDescriptor = GetDescriptor(MeasurementType.AverageAirQuality, columnOneValue);
                    ColumnOneTitleDescriptor = _stringProvider.GetString("history_chart_lifetime_avg_air_quality");
                    // The descriptor is picked from the hour value before the day conversion
                    // below, so GetDescriptor can compare it with 24. For example, 3000 minutes
                    // becomes 50 hours, which selects the days label, and the value then becomes
                    // 50 / 24 = 2.08, shown as "2".
                    ColumnTwoDescriptor = GetDescriptor(MeasurementType.totalRunTimeInHoursOrDays, columnTwoValue);
                    ColumnTwoTitleDescriptor = _stringProvider.GetString("robot_settings_run_time_label");
                    if (columnTwoValue >= HOURS_PER_DAY)
                    {
                        columnTwoValue /= HOURS_PER_DAY;
                    }
                    // Both Air320 values are rounded to whole numbers, while Air280 keeps one
                    // decimal for run time.
                    ColumnOneValue = columnOneValue.Equals(0d) ? AirCareHistoryViewModel.EmptyLabelText : Math.Round(columnOneValue, 0).ToString();
                    ColumnTwoValue = columnTwoValue.Equals(0d) ? AirCareHistoryViewModel.EmptyLabelText : Math.Round(columnTwoValue, 0).ToString();
                    IsTwoColumnCard = true;
                    break;
                case ModelType.Air280:
                    // Same minutes-to-hours-to-days conversion as the Air320 branch, but column
                    // one shows a VOC word instead of a number.
                    columnTwoValue /= MINUTES_PER_HOUR;
                    ColumnOneIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_avg_air_quality");
                    ColumnTwoIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_time");
                    ColumnOneDescriptor = GetDescriptor(MeasurementType.AverageVocQuality, columnOneValue);
                    ColumnOneTitleDescriptor = _stringProvider.GetString("history_chart_lifetime_avg_air_quality");
                    ColumnTwoDescriptor = GetDescriptor(MeasurementType.totalRunTimeInHoursOrDays, columnTwoValue);
                    ColumnTwoTitleDescriptor = _stringProvider.GetString("robot_settings_run_time_label");
                    if (columnTwoValue >= HOURS_PER_DAY)
                    {
                        columnTwoValue /= HOURS_PER_DAY;
                    }
                    // With zero run time, column one shows the empty label whatever VOC value was
                    // passed in.
                    if (columnTwoValue == 0d)
                    {
                        ColumnOneValue = AirCareHistoryViewModel.EmptyLabelText;
                    }
                    else
                    {
                        // The VOC average is rounded and clamped to 0 through 2 before the cast to
                        // VocLevel. For example, 3.6 rounds to 4 and clamps to 2, and 0.4 rounds
                        // to 0.
                        double input = MathEx.Clamp(Math.Round(columnOneValue, 0), 0d, 2d);
                        int vocLevelInt = Convert.ToInt32(input);
                        VocLevel vocLevel = (VocLevel)vocLevelInt;
                        switch (vocLevel)
                        {
                            case VocLevel.Good:
                                ColumnOneValue = _stringProvider.GetString("good_text");
                                break;
                            case VocLevel.Moderate:
                                ColumnOneValue = _stringProvider.GetString("moderate_text");
                                break;
                            case VocLevel.Poor:
                                ColumnOneValue = _stringProvider.GetString("poor_text");
                                break;
                            default:
                                ColumnOneValue = input > 2d ? _stringProvider.GetString("poor_text") : AirCareHistoryViewModel.EmptyLabelText;
                                break;
                        }
                        // Upper-cases the first character of the localized word, for example
                        // "good" becomes "Good"; an empty string is left as it is.
                        ColumnOneValue = ColumnOneValue.Length > 0 ? char.ToUpper(ColumnOneValue[0]) + ColumnOneValue.Substring(1) : ColumnOneValue;
                    }
                    // Rounds run time to one decimal: 90 minutes gives 1.5 hours, shown as "1.5",
                    // and 2160 minutes gives 36 hours, then 1.5 days.
                    ColumnTwoValue = columnTwoValue.Equals(0d) ? AirCareHistoryViewModel.EmptyLabelText : Math.Round(columnTwoValue, 1).ToString();
                    IsTwoColumnCard = true;
                    break;
                // Any other model gets duration, distance and clean count in columns one to three;
                // the first two are filled by helper methods that set both value and descriptor.
                default:
                    ColumnOneIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_time");
                    ColumnTwoIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_distance");
                    ColumnThreeIcon = _xamarinFormsDevice.ImageSourceFromFile("icon_data_clean_stars");
                    SetSummaryDuration(columnOneValue);
                    SetSummaryDistance(columnTwoValue, unitsOfMeasure);
                    ColumnThreeValue = columnThreeValue.Equals(0d) ? ProductControlHistoryViewModel.EmptyLabelText : Math.Round(columnThreeValue, 0).ToString();
                    ColumnThreeDescriptor = GetDescriptor(MeasurementType.CleanCount, columnThreeValue);
                    IsTwoColumnCard = false;
                    break;
            }
        }

        /// <summary>
        /// Returns the empty label for zero and the plain number when there is no fractional part.
        /// Otherwise it rounds to one decimal, so 12.345 gives "12.3", and a value that rounds to
        /// 0, such as 0.04, also gives the empty label. double.ToString uses the current culture,
        /// so the decimal separator can differ by locale.
        /// </summary>
        private string GetFormattedSummaryAverageMinutes(double time)
        {
            if (time.Equals(0d))
            {
                return ProductControlHistoryViewModel.EmptyLabelText;
            }
            else if ((time % 1).Equals(0d))
            {
                return time.ToString();
            }
            else
            {
                double averageMinutesRounded = Math.Round(time, 1);
                return averageMinutesRounded.Equals(0) ? ProductControlHistoryViewModel.EmptyLabelText : averageMinutesRounded.ToString();
            }
        }

        /// <summary>
        /// Maps a measurement type to its localized unit label, and uses the value only to choose
        /// between singular and plural or hours and days. Any type without a case returns an empty
        /// string.
        /// </summary>
        private string GetDescriptor(MeasurementType measurementType, double value)
        {
            switch (measurementType)
            {
                case MeasurementType.CleanCount:
                    // Rounding comes before the singular check, so 1.4 gets "clean" while 0 and
                    // 1.6 get the plural.
                    double roundedValue = Math.Round(value, 0);
                    // 'clean' if 1, 'cleans' otherwise
                    return roundedValue.Equals(1d) ? _stringProvider.GetString("durable_data_crosswave_clean") : _stringProvider.GetString("durable_data_crosswave_cleans");
                case MeasurementType.RinseCount:
                    roundedValue = Math.Round(value, 0);
                    // 'rinse' if 1, 'rinses' otherwise
                    return roundedValue.Equals(1d) ? _stringProvider.GetString("durable_data_crosswave_rinse") : _stringProvider.GetString("durable_data_crosswave_rinses");
                case MeasurementType.AverageMinutes:
                    return _stringProvider.GetString("durable_data_crosswave_avg_mins");
                case MeasurementType.AverageAirQuality:
                    return _stringProvider.GetString("pm_2_5_label");
                case MeasurementType.AverageVocQuality:
                    return _stringProvider.GetString("voc_level");
                case MeasurementType.totalRunTimeInMins:
                    return _stringProvider.GetString("history_chart_lifetime_duration_units_hour");
                case MeasurementType.totalRunTimeInHoursOrDays:
                    // Compares the unrounded value with 24, so the caller must pass hours, not
                    // minutes.
                    return value >= HOURS_PER_DAY ? _stringProvider.GetString("history_chart_lifetime_duration_units_days") : _stringProvider.GetString("history_chart_lifetime_duration_units_hours");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Takes a total in minutes and sets both ColumnOneValue and ColumnOneDescriptor. The four
        /// branches cover zero, a whole number of hours, a fractional number of hours, and under an
        /// hour.
        /// </summary>
        private void SetSummaryDuration(double time)
        {
            // Summary only ever shows in terms of hours or minutes. Should not display less than 1 minute or 1 hour
            // Return in minutes if less than an hour, else return n hours
            if (time.Equals(0d))
            {
                // Zero still sets a minutes descriptor, so the label stays filled next to the
                // empty value.
                ColumnOneDescriptor = _stringProvider.GetString("history_chart_duration_units_minutes");
                ColumnOneValue = ProductControlHistoryViewModel.EmptyLabelText;
            }
            else if (time >= MINUTES_PER_HOUR && (time % MINUTES_PER_HOUR).Equals(0))
            {
                // A whole-hour total such as 120 minutes gives "2" with the plural label, and 60
                // minutes gives "1", which the string comparison matches for the singular label.
                string hourDurationStr = (time / MINUTES_PER_HOUR).ToString();
                ColumnOneDescriptor = _stringProvider.GetString(hourDurationStr.Equals("1") ? "history_chart_duration_units_hour" : "history_chart_duration_units_hours");
                ColumnOneValue = hourDurationStr;
            }
            else if (time >= MINUTES_PER_HOUR)
            {
                // We want to round to 1 decimal place so they can understand if the value is between 0-1 AND between 1-2 etc
                double hourDuration = Math.Round(time / MINUTES_PER_HOUR, 1);
                // For example, 90 minutes gives 1.5 hours with the plural label, while 61 minutes
                // rounds to 1 and takes the singular label with value "1".
                ColumnOneDescriptor = _stringProvider.GetString(hourDuration.Equals(1) ? "history_chart_duration_units_hour" : "history_chart_duration_units_hours");
                ColumnOneValue = hourDuration.ToString();
            }
            else
            {
                // Under an hour the value is rounded to whole minutes, so 45.6 gives "46". A small
                // total such as 0.3 rounds to "0" and shows the empty label with the plural
                // minutes descriptor.
                string minuteDurationStr = Math.Round(time, 0).ToString();
                ColumnOneDescriptor = _stringProvider.GetString(minuteDurationStr.Equals("1") ? "history_chart_duration_units_minute" : "history_chart_duration_units_minutes");
                ColumnOneValue = minuteDurationStr.Equals("0") ? ProductControlHistoryViewModel.EmptyLabelText : minuteDurationStr;
            }
        }

        /// <summary>
        /// The distance arrives in feet. For metric it is converted to meters once, and both the
        /// value text and the unit label are built from the meters; any other unit setting uses the
        /// feet directly.
        /// </summary>
        private void SetSummaryDistance(double distanceFeet, UnitsOfMeasure unitsOfMeasure)
        {
            if (unitsOfMeasure == UnitsOfMeasure.Metric)
            {
                double distanceMeters = UnitConversionUtils.ConvertFeetToMeters(distanceFeet);
                ColumnTwoValue = UnitConversionUtils.GetMetricDistance(distanceMeters);
                ColumnTwoDescriptor = UnitConversionUtils.GetShortenedMetricDistanceUnitsLabel(_stringProvider, distanceMeters);
            }
            else
            {
                ColumnTwoValue = UnitConversionUtils.GetImperialDistance(distanceFeet);
                ColumnTwoDescriptor = UnitConversionUtils.GetShortenedImperialDistanceUnitsLabel(_stringProvider, distanceFeet);
            }
        }
    }
}
