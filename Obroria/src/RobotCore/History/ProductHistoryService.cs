/*
 * Fetches a product's clean, session, lifetime and command history from the API client, turning
 * DateTime ranges into the numeric time values the API expects and joining thing names with
 * commas. Clean and session results are also pushed into BehaviorSubjects, so observers receive
 * the latest fetch, starting with null before any fetch. Every method logs a failure as a warning
 * and rethrows it to the caller.
 */
using AutoMapper;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using StructuredLogging;
using Obroria.RobotCore.Api.Client;
using Obroria.RobotCore.Api.Client.Models;
using Obroria.Utils;

namespace Obroria.RobotCore.History
{
    public class ProductHistoryService : IProductHistoryService
    {
        private readonly IObroriaApiClient _obroriaApi;
        private readonly IMapper _mapper;

        public IObservable<ProductCleanHistoryResult> ProductCleanHistoryResult
            => _productCleanDetailsSubject.AsObservable();
        public IObservable<ProductSessionHistoryResult> ProductSessionHistoryResult
            => _productSessionDetailsSubject.AsObservable();

        /// <summary>
        /// Seeded with null, so new subscribers see null until the first clean-history fetch
        /// succeeds.
        /// </summary>
        private readonly BehaviorSubject<ProductCleanHistoryResult> _productCleanDetailsSubject =
        new BehaviorSubject<ProductCleanHistoryResult>(null);
        private readonly BehaviorSubject<ProductSessionHistoryResult> _productSessionDetailsSubject =
        new BehaviorSubject<ProductSessionHistoryResult>(null);


        public ProductHistoryService(IObroriaApiClient obroriaApi, IMapper mapper)
        {
            _obroriaApi = obroriaApi;
            _mapper = mapper;
        }


        public async Task<ProductCleanHistoryResult> GetProductCleanHistoryResult(List<string> thingNames, DateTime startDate, DateTime endDate)
        {
            ProductCleanHistoryResult productCleanHistoryResult;
            try
            {
                // Joins names into one parameter, so ["a", "b"] becomes "a,b"; a null list throws
                // ArgumentNullException, which is logged and rethrown.
                var things = string.Join(",", thingNames);

                var startDateMilliseconds = DateUtils.ConvertDateTimeToDeviceTimeFormat(startDate, true).Value;
                var endDateMilliseconds = DateUtils.ConvertDateTimeToDeviceTimeFormat(endDate, true).Value;

                productCleanHistoryResult = await _obroriaApi.GetProductCleanHistory(things, startDateMilliseconds, endDateMilliseconds);
                // Pushed only after a successful call, so a failed fetch leaves the previous value
                // in place for subscribers.
                _productCleanDetailsSubject.OnNext(productCleanHistoryResult);
            }
            catch(Exception ex)
            {
                StructuredLogger.Warn($"ProductHistoryService - Unable to retrieve the product clean history: {ex}");
                throw ex;
            }

            return productCleanHistoryResult;
        }

        public async Task<ProductSessionHistoryResult> GetProductSessionHistoryResult(string thingName, DateTime startDate, DateTime endDate)
        {
            ProductSessionHistoryResult productSessionHistoryResult;
            try
            {
                var startDateMilliseconds = DateUtils.ConvertDateTimeToDeviceTimeFormat(startDate, true).Value;
                var endDateMilliseconds = DateUtils.ConvertDateTimeToDeviceTimeFormat(endDate, true).Value;

                productSessionHistoryResult = await _obroriaApi.GetProductSessionHistory(thingName, startDateMilliseconds, endDateMilliseconds);
                // Same pattern as clean history: the subject changes only on success, and failures
                // go to the caller.
                _productSessionDetailsSubject.OnNext(productSessionHistoryResult);
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"ProductHistoryService - Unable to retrieve the product session history: {ex}");
                throw ex;
            }

            return productSessionHistoryResult;
        }

        public async Task<ProductsGetLifetimesResult> GetProductLifetimeResult(List<string> thingNames)
        {
            ProductsGetLifetimesResult productsGetLifetimesResult;
            try
            {
                var things = string.Join(",", thingNames);
                // Lifetime data is returned directly and is not published to any subject.
                productsGetLifetimesResult = await _obroriaApi.GetProductLifetimeData(things);
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"ProductHistoryService - Unable to retrieve the product lifetime data: {ex}");
                throw ex;
            }
            return productsGetLifetimesResult;
        }

        public async Task<RobotCommandHistory> GetRobotCommandHistory(List<string> thingNames, DateTime startDate, DateTime endDate)
        {
            RobotCommandHistory robotCommandHistory = null;
            
            try
            {
                var things = string.Join(",", thingNames);
                // Unlike the other history calls, command history converts dates with
                // ConvertDateTimeToMilliseconds and passes false as the flag.
                var startDateMilliseconds = DateUtils.ConvertDateTimeToMilliseconds(startDate, false);
                var endDateMilliseconds = DateUtils.ConvertDateTimeToMilliseconds(endDate, false);

                RobotCommandHistoryResult robotCommandHistoryResult = await _obroriaApi.GetProductCommands(things, startDateMilliseconds, endDateMilliseconds);

                // A null API result is not mapped, so the method returns null instead of an empty
                // history.
                if(robotCommandHistoryResult != null)
                    robotCommandHistory = _mapper.Map<RobotCommandHistory>(robotCommandHistoryResult);
            }
            catch (Exception ex)
            {
                StructuredLogger.Warn($"ProductHistoryService - Unable to retrieve the product commands: {ex}");
                throw ex;
            }
            return robotCommandHistory;
        }
    }
}
