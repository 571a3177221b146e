/*
 * Display model for one schedule entry shared by robot and air products: common day and time
 * fields, robot fields for fan, run time and map, and air fields for power, fan and display.
 */
using System.Collections.Generic;
using Obroria.Models;
using Xamarin.Forms;

namespace Obroria.RobotCore.Models
{
	public class ProductSchedule : Record
	{
        public string Id { get; set; }
        public string Name { get; set; }
        public string Days { get; set; }
        public List<string> DaysOfWeek { get; set; }
		public string CleanTime { get; set; }
		//Robot
		public ImageSource FanModeIconPath { get; set; }
		public ImageSource DisplayLightingIntensity { get; set; }
		public string FanSpeed { get; set; }
		public string RunTime { get; set; }
		public string MapSelection { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// HasConflict marks the whole schedule, while DaysWithConflicts names the clashing days.
        /// </summary>
        public bool HasConflict { get; set; }
        /// <summary>
        /// Colour the list shows the entry's text in.
        /// </summary>
        public Color TextColor { get; set; }
        public bool ZoneRemoved { get; set; }
        public List<string> DaysWithConflicts { get; set; }
		public bool ShowRunTime {get; set;}

		// Air
		public bool On { get; set; }
		public string AirFanSpeed { get; set; }
		public string Display { get; set; }
		public string AirScheduleType { get; set; }
	}
}
