/*
 * Routing effect found by the "Obroria.SpinEffect" id, with duration and repeat count. Each new
 * instance writes a "spin" trace.
 */
using static StructuredLogging.StructuredLogger;
using Xamarin.Forms;
using StructuredLogging;

namespace Obroria.Ui
{
	public class SpinEffect : RoutingEffect
	{
        public int Duration { get; set; }
        public int RepeatCount { get; set; }

		public SpinEffect () : base ("Obroria.SpinEffect")
		{
			Trace("spin",StructuredLog.SLogProductFamily.Unknown,StructuredLog.SLogSubComponent.Unknown,StructuredLog.SLogCode.Unknown,string.Empty);
		}

    }
}
