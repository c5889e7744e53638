/*
 * A method marked not to be inlined calls XCT.Init, so the app holds a direct call into the
 * Community Toolkit helpers.
 */
using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
    internal sealed class XCTInitCaller
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CallInit()
        {
            XCT.Init();
        }
    }
}
