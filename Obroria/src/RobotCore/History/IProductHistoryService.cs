/*
 * Contract for product history, where clean and session history are available both as observables
 * and as async fetches over a date range. It also provides lifetimes and robot command history.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Obroria.RobotCore.Api.Client.Models;

namespace Obroria.RobotCore.History
{
    public interface IProductHistoryService
    {
        IObservable<ProductCleanHistoryResult> ProductCleanHistoryResult { get; }

        IObservable<ProductSessionHistoryResult> ProductSessionHistoryResult { get; }

        Task<ProductCleanHistoryResult> GetProductCleanHistoryResult(List<string> thingNames, DateTime startDate,
            DateTime endDate);

        Task<ProductsGetLifetimesResult> GetProductLifetimeResult(List<string> thingNames);

        /// <summary>
        /// Session history takes a single thing name, while clean history and command history take
        /// a list of names.
        /// </summary>
        Task<ProductSessionHistoryResult> GetProductSessionHistoryResult(string thingName, DateTime startDate,
            DateTime endDate);

        Task<RobotCommandHistory> GetRobotCommandHistory(List<string> thingNames, DateTime startDate, DateTime endDate);
    }
}
