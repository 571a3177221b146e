/*
 * Fetches support information for a country without taking a country argument, and also exposes
 * the results as an observable.
 */
using System;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.Support
{
    public interface ISupportedContactLanguageService
    {
        Task<SupportedContactLanguageResult> GetSupportInformationForCountry();

        IObservable<SupportedContactLanguageResult> SupportedContactLanguageObservable { get; }

    }
}
