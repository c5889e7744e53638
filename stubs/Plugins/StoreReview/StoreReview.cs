// Stand-in for Plugin.StoreReview: review requests and store pages are printed.
using System.Threading.Tasks;
using Plugin.StoreReview.Abstractions;
using SelraRa.StandIns;

namespace Plugin.StoreReview
{
    public static class CrossStoreReview
    {
        static IStoreReview current;
        public static IStoreReview Current => current ??= new PrintedStoreReview();

        sealed class PrintedStoreReview : IStoreReview
        {
            public void OpenStoreReviewPage(string appId) => PluginHost.Write("[store] review page " + appId);
            /// <summary>
            /// Reports Succeeded without showing any prompt, where the plugin asks the platform's
            /// own review dialog.
            /// </summary>
            public Task<ReviewStatus> RequestReview(bool testMode) { PluginHost.Write("[store] review requested"); return Task.FromResult(ReviewStatus.Succeeded); }
        }
    }
}

namespace Plugin.StoreReview.Abstractions
{
    public enum ReviewStatus { Unknown, Succeeded, Canceled, Error }

    public interface IStoreReview
    {
        void OpenStoreReviewPage(string appId);
        Task<ReviewStatus> RequestReview(bool testMode);
    }
}
