/*
 * Shows a page modally and returns a task that completes with the page's PageResult when that same
 * page is popped. This lets code wait for a modal dialog page as if it were a method call.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SmartDeviceCommunicator.Runner
{
    public static class PageExtensions
    {
        public static Task<TResult> ShowModalAsync<TPage, TResult>(
            this TPage page)
            where TPage : Page, IPageWithResult<TResult>
        {
            var tcs = new TaskCompletionSource<TResult>();

            EventHandler<ModalPoppedEventArgs> handler = null;

            handler = (_, args) =>
            {
                // ModalPopped fires for every modal page, so pops of other pages are ignored.
                if (args.Modal != page)
                    return;

                // Unsubscribing before SetResult makes the handler fire once; a second SetResult
                // would throw.
                Application.Current.ModalPopped -= handler;
                tcs.SetResult(page.PageResult);
            };

            Application.Current.ModalPopped += handler;
            // The push is not awaited. PageResult is read at pop time, so the page must set it
            // before it closes.
            Application.Current.MainPage.Navigation.PushModalAsync(page);

            return tcs.Task;
        }
    }
}
