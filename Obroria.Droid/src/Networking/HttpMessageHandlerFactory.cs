/*
 * Returns a new AndroidClientHandler on each call, so HttpClient traffic goes through Android's
 * native HTTP stack.
 */
using System.Net.Http;
using Obroria.RobotCore.Networking;
using Xamarin.Android.Net;

namespace Obroria.Droid.Networking
{
	public class HttpMessageHandlerFactory : IHttpMessageHandlerFactory
	{
		public HttpMessageHandler GetMessageHandler()
		{
			return new AndroidClientHandler();
		}
	}
}
