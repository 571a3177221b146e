using System.Collections.Generic;
using System.Windows.Input;
using Obroria.Redux.Actions;
using Obroria.VeldeNex;
using Xamarin.Forms;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// One day of a history list: its commands and run time (minutes); a tap opens the day's detail.
    /// </summary>
    public class ProductHistoryDay
    {
        public ProductHistoryDay(string date, List<CleaningCommand> commands, IAppStore store)
        {
            Date = date;
            Commands = commands;
            DetailedHistoryCommand = new Command(() => store.Dispatch(new OpenHistoryDetailPage(this)));
        }

        public string Date { get; }

        public List<CleaningCommand> Commands { get; }

        public int RunTime { get; set; }

        /// <summary>
        /// The unit shown after the run time; the history sets the singular for a run time of one.
        /// </summary>
        public string runTimeUnits { get; set; }

        public string RunTimeLabel => string.IsNullOrEmpty(runTimeUnits) ? RunTime.ToString() : $"{RunTime} {runTimeUnits}";

        public ICommand DetailedHistoryCommand { get; }
    }
}
