/*
 * Immutable bundle of four history results (clean history, command history, lifetimes and
 * Crosswave clean cycles), each set once in the constructor and exposed through getter-only
 * properties.
 */
namespace Obroria.RobotCore.Api.Client.Models
{
    public class ProductHistoryResult
    {
        public ProductCleanHistoryResult productCleanHistoryResult { get; }
        public RobotCommandHistory robotCommandHistoryResult { get; }
        public CrosswaveCleanCyclesResult crosswaveCleanCyclesResult { get; }
        public ProductsGetLifetimesResult productsGetLifetimesResult { get; }

        /// <summary>
        /// The parameter order differs from the property order: lifetimes come third and Crosswave
        /// cycles fourth. No argument is checked, so any of them may be null.
        /// </summary>
        public ProductHistoryResult(ProductCleanHistoryResult productCleanHistoryResult, RobotCommandHistory robotCommandHistoryResult, ProductsGetLifetimesResult productsGetLifetimesResult, CrosswaveCleanCyclesResult crosswaveCleanCyclesResult)
        {
            this.productCleanHistoryResult = productCleanHistoryResult;
            this.robotCommandHistoryResult = robotCommandHistoryResult;
            this.productsGetLifetimesResult = productsGetLifetimesResult;
            this.crosswaveCleanCyclesResult = crosswaveCleanCyclesResult;
        }
    }
}
