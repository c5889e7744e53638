/*
 * A SQLite row recording one visit to a story and when it happened.
 */
using System;

namespace SelraRa.Models.Database.Subscription
{
    public class SubscriptionStoryVisit : BaseDatabaseModel
    {
        /// <summary>
        /// Not unique, so repeat visits to the same story add further rows.
        /// </summary>
        public string StoryId { get; set; }

        public DateTime VisitDate { get; set; }
    }
}
