/*
 * Watches parts of the store's state and turns each change into either a dispatched action or a
 * navigation reset. Every selector is followed by DistinctUntilChanged, so a handler runs only
 * when its projected value changes, not on every state push. The navigation handlers take
 * AppSemaphore before touching the page stack, so their pushes and pops never interleave. Each
 * handler calls SuspendCurrentPageAndGoHomeAsync, which closes a single modal, suspends the top
 * page, pops to root and resumes that page.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Obroria.Client;
using Obroria.Constants;
using Obroria.Controllers;
using Obroria.Factories;
using Obroria.Models;
using Obroria.Ros.RosBridge;
using Obroria.Ros.Serialization;
using Obroria.Responses;
using Obroria.Sagas;
using Obroria.Services;
using Obroria.Utilities;
using Obroria.ViewModels;
using Obroria.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using RosClient = Obroria.Client.RosClient;

namespace Obroria.VeldeNex
{
    public static partial class AppBootstrapper
    {
        /* This is more than a bit smelly.
         * The control pages are dependent on data arriving from the robot asynchronously.
         * But we also want to connect to screen state notifications.
         * So we are using some preknowledge that the responses the robot will be pushing out 
         * are from multiple channels but only a single channel is going to have the correct data
         * in it.
         */
        private async static Task ConnectToAppState(IAppStore store, Window window)
        {
            // Dispatches on every change of the nullable mode, including a change back to null,
            // which sends a StartCleaningProcedureAction carrying null.
            store.Observable.Select(state => state.Get<Constants.CleaningMode?>(typeof(Constants.CleaningMode)))
                .DistinctUntilChanged()
                .Subscribe(cleaningMode => store.Dispatch(new StartCleaningProcedureAction(cleaningMode)));

            // Compares by Name only, so a new ManageableDurable instance with the same name
            // dispatches nothing, while a null durable dispatches a null name.
            store.Observable.Select(state => state.Get<ManageableDurable>(typeof(ManageableDurable)))
                .DistinctUntilChanged(manageableDurable => manageableDurable?.Name)
                .Subscribe(manageableDurable => store.Dispatch(new StartReplacementProcedureAction(manageableDurable?.Name)));

            // The configuration is reduced to a presence flag, so edits to a configuration that is
            // already present never reach this handler; only null-to-set and set-to-null flips do.
            store.Observable.Select(state => state.Get<ProductControlConfiguration>(typeof(ProductControlConfiguration)))
                .Select(productControlConfiguration => productControlConfiguration != null)
                .DistinctUntilChanged()
                .Subscribe(async (productControlConfigurationPresent) =>
                {
                    // Ignore this if it hasn't been requested by the user, which is the only time the ProductControlConfiguration
                    // becomes non-null.
                    if (!productControlConfigurationPresent)
                    {
                        return;
                    }
                    
                    // The same semaphore guards the durable, connectivity and app-active handlers,
                    // so only one of them rewrites the navigation stack at a time.
                    await AppSemaphore.WaitAsync();

                    try
                    {
                        await Task.Delay(10);
                        // Searches the whole stack rather than just the top page, and falls back
                        // to false when MainPage, its Navigation or its stack is null.
                        bool wasOnProductControlPage = ((Page)window.MainPage)?
                            .Navigation?
                            .NavigationStack?
                            .Any(p => p is ProductControlPage) ?? false;

                        // The stack is reset to root even when the product control page was not
                        // open; reopening happens only in the branch below.
                        await SuspendCurrentPageAndGoHomeAsync();

                        if (wasOnProductControlPage)
                        {
                            await ProductControlController.NavigateAsync();
                            // The second NavigateAsync only runs if the first one left a
                            // ProductControlPage on the stack.
                            var productControlPage = ((Page)window.MainPage).Navigation.NavigationStack.FirstOrDefault(p => p is ProductControlPage);
                            if (productControlPage != null)
                            {
                                // Force screen to update.
                                productControlPage.BindingContext = null;
                                await ProductControlController.NavigateAsync();

                            }
                        }
                    }
                    finally
                    {
                        // Released in finally so that an exception during navigation cannot leave
                        // the semaphore held and block every later handler.
                        AppSemaphore.Release();
                    }
                });

            // True only once the replacement is past step 1. For example, steps 1, 2, 3 project to
            // false, true, true, so the handler does real work once, at step 2. A null state or a
            // return to step 1 projects to false and is ignored.
            store.Observable.Select(state => state.Get<DurableReplacementState>(typeof(DurableReplacementState)))
                .Select(durableReplacementState => durableReplacementState != null && durableReplacementState.CurrentStep > 1)
                .DistinctUntilChanged()
                .Subscribe(async (replacementStarted) =>
                {
                    // Ignore this if it hasn't been requested by the user or if the current step is 1
                    // (since we can't really tell by fireStepStatus if the screens are up to date yet).
                    if (!replacementStarted)
                    {
                        return;
                    }

                    await AppSemaphore.WaitAsync();

                    try
                    {
                        await Task.Delay(10);

                        bool wasOnManageDurablePage = ((Page)window.MainPage)?
                            .Navigation?
                            .NavigationStack?
                            .Any(p => p is ManageDurablePage) ?? false;

                        await SuspendCurrentPageAndGoHomeAsync();

                        if (wasOnManageDurablePage)
                        {
                            await ManageDurableController.NavigateAsync();

                            // Same pattern as the product control branch: reopen through the
                            // controller, then navigate once more after clearing the binding if
                            // the page is on the stack.
                            var manageDurablePage = ((Page)window.MainPage).Navigation.NavigationStack.FirstOrDefault(p => p is ManageDurablePage);
                            if (manageDurablePage != null)
                            {
                                // Force screen to update.
                                manageDurablePage.BindingContext = null;
                                await ManageDurableController.NavigateAsync();
                            }
                        }
                    }
                    finally
                    {
                        // Released in finally for the same reason as the product control handler.
                        AppSemaphore.Release();
                    }
                });

            // AppState is dereferenced without a null check, so it must always be present in the
            // state.
            store.Observable
                .Select(state => state.Get<AppState>(typeof(AppState)).RobotConnectivity)
                .DistinctUntilChanged()
                .Subscribe(async robotConnectivity =>
                    {
                        await AppSemaphore.WaitAsync();

                        try
                        {

                            if (robotConnectivity == RobotConnectivity.Connected)
                            {
                                // On connection the stack is reset and HomePage is pushed above
                                // the root page. Any other connectivity value only resets the
                                // stack.
                                await SuspendCurrentPageAndGoHomeAsync();
                                // Requires MainPage to be a ObroriaNavigationPage, as
                                // GetStartupPage builds. HomePage is resolved from
                                // ObroriaApp.Current.Container.
                                await ((Obroria.Controls.ObroriaNavigationPage)window.MainPage).Navigation.PushAsync((Page)ObroriaApp.Current.Container.GetInstance<HomePage>());
                            }
                            else
                            {
                                await SuspendCurrentPageAndGoHomeAsync();
                            }
                        }
                        finally
                        {
                            AppSemaphore.Release();
                        }
                    }
                );

            // Only a change to inactive does work; a change back to active is observed but ignored
            // here.
            store.Observable
                .Select(state => state.Get<AppState>(typeof(AppState)).IsAppActive)
                .DistinctUntilChanged()
                .Subscribe(async isAppActive =>
                    {
                        if (!isAppActive)
                        {
                            await AppSemaphore.WaitAsync();

                            try
                            {
                                await SuspendCurrentPageAndGoHomeAsync();
                            }
                            finally
                            {
                                AppSemaphore.Release();
                            }
                        }
                    }
                );
        }

        /// <summary>
        /// Works on Application.Current.MainPage rather than on the window passed to
        /// ConnectToAppState.
        /// </summary>
        private async static Task SuspendCurrentPageAndGoHomeAsync()
        {
            // A modal is popped only when exactly one is shown; with two or more, none are popped.
            if (Application.Current.MainPage.Navigation.ModalStack.Count == 1)
            {
                await Application.Current.MainPage.Navigation.PopModalAsync();
            }

            // The top page is captured before popping, so Suspend and Resume below act on the same
            // instance even after it has left the stack. An empty stack skips everything after the
            // modal step.
            var currentPage = (Page)Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();

            if (currentPage != null)
            {
                if (currentPage is ISuspendable)
                {
                    await ((ISuspendable)currentPage).Suspend();
                }

                // When only the root page is on the stack, nothing is popped and the root is
                // suspended and then resumed in place.
                if (Application.Current.MainPage.Navigation.NavigationStack?.Count > 1)
                {
                    await Application.Current.MainPage.Navigation.PopToRootAsync();
                }

                if (currentPage is ISuspendable)
                {
                    await ((ISuspendable)currentPage).Resume();
                }
            }
        }
    }
}
