/*
 * One request action asking for product history over a date range, for a list of things of one
 * model type.
 */
using Obroria.RobotCore.Content.Models;
using System;
using System.Collections.Generic;

namespace Obroria.Redux.Actions.ProductControlHistory
{
    public class ProductHistoryRequested : ReduxAction
    {
        public ProductHistoryRequested(List<string> thingNames, DateTime startDate, DateTime endDate, ModelType modelType)
        {
            // The list is stored by reference, not copied, so later changes to the caller's list
            // show through ThingNames.
            ThingNames = thingNames;
            StartDate = startDate;
            EndDate = endDate;
            ModelType = modelType;
        }

        public List<string> ThingNames { get; }

        public DateTime StartDate { get; }

        public DateTime EndDate { get; }

        public ModelType ModelType { get; }
    }
}
