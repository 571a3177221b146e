/*
 * A bindable month of history. Expanded raises change notifications through ReactiveUI so the
 * bound day list shows or hides, and ExpandCommand flips it.
 */
using System.Collections.Generic;
using System.Windows.Input;
using ReactiveUI;
using Xamarin.Forms;

namespace Obroria.Ui.Models
{
    /// <summary>
    /// One month of a history list; ExpandCommand shows or hides its days.
    /// </summary>
    public class ProductHistoryMonth : ReactiveObject
    {
        /// <summary>
        /// Starts false, so a month stays collapsed until tapped.
        /// </summary>
        bool _expanded;

        public ProductHistoryMonth(string month, List<ProductHistoryDay> cleanDates)
        {
            Month = month;
            CleanDates = cleanDates;
            ExpandCommand = new Command(() => Expanded = !Expanded);
        }

        public string Month { get; }

        public List<ProductHistoryDay> CleanDates { get; }

        public bool Expanded
        {
            get => _expanded;
            // Notifies only when the value actually changes.
            set => this.RaiseAndSetIfChanged(ref _expanded, value);
        }

        public ICommand ExpandCommand { get; }
    }
}
