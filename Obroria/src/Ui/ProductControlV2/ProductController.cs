/*
 * Keeps weak references to registered product-control pages and forwards carousel selection, new
 * disposables and appearing or disappearing events to each page that is still alive. RegisterPage
 * adds a page and at once re-runs selection with that page's own type, so the most recently
 * registered type becomes the selected one. Collected pages are skipped, but their entries stay in
 * the list until ClearPageRegistrations empties it.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;

namespace Obroria.Ui.ProductControlV2
{
    public class ProductController : IProductController
    {
        /// <summary>
        /// Weak references let pages be garbage-collected while they are registered; a collected
        /// entry's Target is null, so the cast fails and every loop skips it.
        /// </summary>
        List<WeakReference> pageReferences;

        public string thingName { get; set; }
        public CompositeDisposable Disposable { get; set; }

        public ProductController()
        {
            pageReferences = new List<WeakReference>();
        }

        public void RegisterPage(IProductControllerPage page)
        {
            if (page != null)
            {
                pageReferences.Add(new WeakReference(page));
                // For example, register a history page and then a maintenance page: the second
                // call sends false to the history page and true to the maintenance page.
                UpdateCarouselIsSelectedPageStatus(page.GetProductControlPageType());
            }
        }

        public void ClearPageRegistrations()
        {
            pageReferences.Clear();
        }

        public void OnNewProductControlPageDisposable(CompositeDisposable disposable)
        {
            foreach (var pageReference in pageReferences)
            {
                var page = pageReference.Target as IProductControllerPage;

                if (page != null)
                {
                    page.OnNewProductControlPageDisposable(disposable);
                }
            }
        }

        public void UpdateCarouselIsSelectedPageStatus(ProductControlPages pageType)
        {
            foreach (var pageReference in pageReferences)
            {
                var page = pageReference.Target as IProductControllerPage;

                if (page != null)
                {
                    // Every live page whose type equals pageType gets true, so two registered
                    // pages with the same type are both marked selected.
                    if (pageType == page.GetProductControlPageType())
                    {
                        page.OnItemSelectStatusChangedInCarousel(true);
                    }
                    else
                    {
                        page.OnItemSelectStatusChangedInCarousel(false);
                    }
                }
            }
        }

        public void OnAppearing()
        {
            foreach (var pageReference in pageReferences)
            {
                // Only pages that also implement ILifecycleProductControllerPage get lifecycle
                // calls; other registered pages are passed over.
                var page = pageReference.Target as ILifecycleProductControllerPage;

                if (page != null)
                {
                    page.OnAppearing();
                }
            }
        }

        public void OnDisappearing()
        {
            foreach (var pageReference in pageReferences)
            {
                var page = pageReference.Target as ILifecycleProductControllerPage;

                if (page != null)
                {
                    page.OnDisappearing();
                }
            }
        }
    }
}
