/*
 * A WPF user control that hosts a WebView2 browser, created only once the control is loaded and
 * visible and has non-blank HtmlContent or UrlContent, and then shows that HTML or URL. A
 * transparent placeholder fills the host grid until the browser replaces it. Disposal puts the
 * placeholder back, disposes the browser and resets the flags, so a later request builds a new
 * one. Loaded, visibility and content changes all queue InitializeBrowserAsync on the dispatcher,
 * where a semaphore and the flags keep to a single browser. Core setup runs after
 * EnsureCoreWebView2Async or in the initialization-completed event, whichever reaches it first,
 * and isInitiated stops the second.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using VelriLia.Common;
using VelriLia.Common.Utils;
using WpfApplication = System.Windows.Application;
using WpfHorizontalAlignment = System.Windows.HorizontalAlignment;
using WpfVerticalAlignment = System.Windows.VerticalAlignment;
using WpfVisibility = System.Windows.Visibility;

namespace AlreFen.UI
{
    /// <summary>
    /// 自定义WebView2控件
    /// </summary>
    public class CustomWebControl : UserControl
    {
        /// <summary>
        /// Registered in the static constructor with a null default; every change runs
        /// OnContentChanged.
        /// </summary>
        public static readonly DependencyProperty HtmlContentProperty;

        public static readonly DependencyProperty UrlContentProperty;

        /// <summary>
        /// Placeholder that sits in hostGrid whenever no browser exists, stretched so it fills the
        /// control's area.
        /// </summary>
        private readonly Border dummyContent;

        /// <summary>
        /// Null until InitializeBrowserCore creates it, and set back to null by DisposeWebViewCore.
        /// </summary>
        private WebView2 browser;

        /// <summary>
        /// Set once settings, event hooks and the first navigation are done; it stops repeated
        /// initialization and is cleared on disposal.
        /// </summary>
        private bool isInitiated;

        /// <summary>
        /// Records whether the CoreWebView2 handlers are attached, so hooking and unhooking are not
        /// doubled.
        /// </summary>
        private bool areCoreEventsHooked;

        /// <summary>
        /// Keeps the initialization-completed handler from being attached twice to the same
        /// browser; reset on disposal so a new browser gets its own subscription.
        /// </summary>
        private bool hasAttachedInitCompleted;

        /// <summary>
        /// Makes DisposeWebViewCore run only once until OnCleanUpRequested clears it.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// The control's content; its only child is either dummyContent or the browser.
        /// </summary>
        private readonly Grid hostGrid = new Grid();

        /// <summary>
        /// Count of one, so only one caller at a time runs the browser creation section of
        /// InitializeBrowserAsync.
        /// </summary>
        private readonly SemaphoreSlim initLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Guards the check and set of isDisposed.
        /// </summary>
        private readonly object stateLock = new object();

        /// <summary>
        /// 控件内容。
        /// </summary>
        public string HtmlContent
        {
            get => (string)base.GetValue(HtmlContentProperty);
            set => base.SetValue(HtmlContentProperty, value);
        }

        /// <summary>
        /// URL that is navigated only when HtmlContent is blank.
        /// </summary>
        public string UrlContent
        {
            get => (string)base.GetValue(UrlContentProperty);
            set => base.SetValue(UrlContentProperty, value);
        }

        /// <inheritdoc />
        public CustomWebControl()
        {
            dummyContent = new Border
            {
                Background = Brushes.Transparent,
                HorizontalAlignment = WpfHorizontalAlignment.Stretch,
                VerticalAlignment = WpfVerticalAlignment.Stretch
            };
            hostGrid.Children.Add(dummyContent);
            base.Content = hostGrid;
            // Loaded creates the browser, Unloaded disposes it, and becoming visible retries
            // creation.
            base.Loaded += OnInitializeRequested;
            base.Unloaded += OnCleanUpRequested;
            IsVisibleChanged += OnVisibilityChanged;
        }

        /// <summary>
        /// Exceptions are swallowed here because one escaping an async void handler would be
        /// rethrown on the dispatcher.
        /// </summary>
        private async void OnCleanUpRequested(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unloaded runs on the UI thread, so disposal runs inline and the await completes
                // at once.
                await DisposeWebViewForHostAsync().ConfigureAwait(continueOnCapturedContext: true);

                // The handlers the disposal detached are attached again, so the next Loaded
                // creates a new browser and the next Unloaded disposes it.
                lock (this.stateLock)
                {
                    this.isDisposed = false;
                }

                base.Loaded += OnInitializeRequested;
                base.Unloaded += OnCleanUpRequested;
                IsVisibleChanged += OnVisibilityChanged;
            }
            catch
            {
            }
        }

        private void OnInitializeRequested(object sender, RoutedEventArgs args)
        {
            // This handler runs for the first Loaded and for the first Loaded after each Unloaded.
            // Other creation comes from visibility or content changes.
            base.Loaded -= OnInitializeRequested;
            RequestBrowserInitialization();
        }

        /// <summary>
        /// Only becoming visible matters; hiding the control leaves the browser alive.
        /// </summary>
        private void OnVisibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (base.IsVisible)
            {
                RequestBrowserInitialization();
            }
        }

        public WebView2 Browser => this.browser;

        /// <summary>
        /// Blocks the calling thread through Dispatcher.Invoke until disposal has run on the UI
        /// thread.
        /// </summary>
        public void DisposeWebViewForHost()
        {
            if (Dispatcher.CheckAccess())
            {
                DisposeWebViewCore();
                return;
            }

            Dispatcher.Invoke(new Action(this.DisposeWebViewCore));
        }

        /// <summary>
        /// On the UI thread disposal runs inline; from another thread it is queued, and the
        /// returned task completes once it has run.
        /// </summary>
        public Task DisposeWebViewForHostAsync()
        {
            if (Dispatcher.CheckAccess())
            {
                DisposeWebViewCore();
                return Task.CompletedTask;
            }

            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    DisposeWebViewCore();
                    tcs.TrySetResult(null);
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            }));
            return tcs.Task;
        }

        /// <summary>
        /// Detaches the control's handlers, unhooks core events, blanks the page, swaps the
        /// placeholder back, disposes the browser and resets the flags; any exception is swallowed.
        /// </summary>
        private void DisposeWebViewCore()
        {
            try
            {
                lock (this.stateLock)
                {
                    // Only an Unloaded clears isDisposed, so after a host's disposal later calls
                    // return here and the handlers stay detached.
                    if (this.isDisposed)
                    {
                        return;
                    }

                    this.isDisposed = true;
                }

                // With these handlers gone, later Loaded or visibility changes no longer create a
                // browser, but content property changes still request initialization.
                Unloaded -= this.OnCleanUpRequested;
                Loaded -= this.OnInitializeRequested;
                IsVisibleChanged -= this.OnVisibilityChanged;

                UnhookCoreWebView2Events();

                if (this.browser != null)
                {
                    browser.CoreWebView2InitializationCompleted -= this.OnCoreWebView2InitializationCompleted;

                    try
                    {
                        if (browser.CoreWebView2 != null)
                        {
                            // Unloads the current page before the browser is disposed.
                            browser.CoreWebView2.Navigate("about:blank");
                        }
                    }
                    catch
                    {
                    }

                    // The browser leaves the visual tree before it is disposed, and the
                    // placeholder keeps the grid filled.
                    this.hostGrid.Children.Clear();
                    this.hostGrid.Children.Add(this.dummyContent);
                    browser.Dispose();
                    this.browser = null;
                }

                // These resets let the next initialization start from scratch, including attaching
                // the completed handler to the new browser.
                this.isInitiated = false;
                this.areCoreEventsHooked = false;
                this.hasAttachedInitCompleted = false;
            }
            catch
            {
            }
        }

        private void UnhookCoreWebView2Events()
        {
            // When CoreWebView2 is already gone it returns with areCoreEventsHooked still true,
            // until DisposeWebViewCore resets it.
            if (!this.areCoreEventsHooked || this.browser?.CoreWebView2 is null)
            {
                return;
            }

            CoreWebView2 coreWebView = this.browser.CoreWebView2;
            coreWebView.ContextMenuRequested -= OnContextMenuRequested;
            coreWebView.NewWindowRequested -= this.OnNewWindowRequested;
            this.areCoreEventsHooked = false;
        }

        /// <summary>
        /// Marking the request handled suppresses every context menu.
        /// </summary>
        private static void OnContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs args)
        {
            args.Handled = true;
        }

        /// <summary>
        /// The request is always handled, so no new WebView window opens; a non-empty URI is opened
        /// through CommonUtils.StartBrowser instead.
        /// </summary>
        private void OnNewWindowRequested(object sender, CoreWebView2NewWindowRequestedEventArgs args)
        {
            args.Handled = true;
            if (!string.IsNullOrEmpty(args.Uri))
            {
                CommonUtils.StartBrowser(args.Uri);
            }
        }

        /// <summary>
        /// Queued at Loaded priority so IsLoaded and IsVisible have settled when the checks run;
        /// the returned task is discarded.
        /// </summary>
        private void RequestBrowserInitialization(bool ignoreVisibility = false)
        {
            Dispatcher.BeginInvoke(new Action(() => this.InitializeBrowserAsync(ignoreVisibility)), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Whitespace-only text counts as empty, so HtmlContent "  " with no UrlContent creates
        /// nothing.
        /// </summary>
        private bool CheckInitRequired()
        {
            return !string.IsNullOrWhiteSpace(this.HtmlContent) || !string.IsNullOrWhiteSpace(this.UrlContent);
        }

        /// <summary>
        /// The quick checks run before the lock and again inside it, because another call may have
        /// finished while this one waited. The browser is created under the lock, but the core
        /// environment is awaited outside it.
        /// </summary>
        private async Task InitializeBrowserAsync(bool ignoreVisibility)
        {
            if (this.isInitiated)
            {
                return;
            }

            if (!CheckInitRequired())
            {
                return;
            }

            if (!IsLoaded)
            {
                return;
            }

            // ignoreVisibility lets a capture go ahead while hidden; otherwise the control must be
            // effectively visible and have its own Visibility set to Visible.
            if (!(ignoreVisibility || (base.IsVisible && this.Visibility == WpfVisibility.Visible)))
            {
                return;
            }

            await this.initLock.WaitAsync().ConfigureAwait(true);
            try
            {
                if (this.isInitiated)
                {
                    return;
                }

                if (!CheckInitRequired())
                {
                    return;
                }

                if (!(ignoreVisibility || (base.IsVisible && this.Visibility == WpfVisibility.Visible)))
                {
                    return;
                }

                this.InitializeBrowserCore();
            }
            finally
            {
                this.initLock.Release();
            }

            // The completed event may already have finished setup, in which case nothing more is
            // done.
            if (this.isInitiated || this.browser == null)
            {
                return;
            }

            try
            {
                //lazy dynamic create current thread webwebview
                CoreWebView2Environment webviewEnv = await WebView2EnvironmentManager.GetEnvironmentAsync()
                    .ConfigureAwait(true);
                // This await can also raise CoreWebView2InitializationCompleted, whose handler may
                // do the setup first; the check below keeps it from running twice.
                await browser.EnsureCoreWebView2Async(webviewEnv).ConfigureAwait(true);

                // On failure isInitiated stays false and the browser is kept, so a later request
                // skips creation and tries EnsureCoreWebView2Async again.
                if (this.isInitiated || this.browser.CoreWebView2 is null)
                {
                    return;
                }

                ApplyCoreWebView2Settings();
                HookCoreWebView2Events();
                isInitiated = true;
                NavigateContent();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs under initLock. It creates the WebView2 only when none exists and makes it the
        /// grid's only child in place of the placeholder.
        /// </summary>
        private void InitializeBrowserCore()
        {
            if (this.browser != null)
            {
                return;
            }

            this.browser = new WebView2
            {
                ZoomFactor = 1.0,
                HorizontalAlignment = WpfHorizontalAlignment.Stretch,
                VerticalAlignment = WpfVerticalAlignment.Stretch
            };

            if (!this.hasAttachedInitCompleted)
            {
                this.hasAttachedInitCompleted = true;
                this.browser.CoreWebView2InitializationCompleted += OnCoreWebView2InitializationCompleted;
            }

            this.hostGrid.Children.Clear();
            this.hostGrid.Children.Add(this.browser);
        }

        /// <summary>
        /// Failed initialization is ignored and leaves isInitiated false.
        /// </summary>
        private void OnCoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
        {
            if (!e.IsSuccess)
            {
                return;
            }

            if (this.isInitiated)
            {
                return;
            }

            ApplyCoreWebView2Settings();

            HookCoreWebView2Events();

            this.isInitiated = true;

            NavigateContent();
        }

        /// <summary>
        /// Default context menus are turned off here, and OnContextMenuRequested also handles every
        /// menu request.
        /// </summary>
        private void ApplyCoreWebView2Settings()
        {
            if (this.browser?.CoreWebView2 is null)
            {
                return;
            }

            CoreWebView2Settings settings = this.browser.CoreWebView2.Settings;
            settings.IsStatusBarEnabled = false;
            settings.AreDefaultContextMenusEnabled = false;
        }

        private void HookCoreWebView2Events()
        {
            if (this.areCoreEventsHooked || this.browser?.CoreWebView2 is null)
            {
                return;
            }

            this.areCoreEventsHooked = true;

            CoreWebView2 coreWebView = this.browser.CoreWebView2;
            coreWebView.ContextMenuRequested += OnContextMenuRequested;
            coreWebView.NewWindowRequested += this.OnNewWindowRequested;
        }

        /// <summary>
        /// Called after initialization and after each content change; before the core exists it
        /// returns quietly, and initialization navigates later.
        /// </summary>
        private void NavigateContent()
        {
            if (this.browser?.CoreWebView2 is null)
            {
                return;
            }

            // Non-blank HtmlContent takes precedence, even when UrlContent is also set.
            if (!string.IsNullOrWhiteSpace(this.HtmlContent))
            {
                this.browser.NavigateToString(this.HtmlContent);
            }
            else if (!string.IsNullOrWhiteSpace(this.UrlContent))
            {
                this.browser.CoreWebView2.Navigate(this.UrlContent);
            }
        }

        /// <summary>
        /// Both are queued at Loaded priority in this order. Initialization creates the browser if
        /// needed, and the navigation updates a browser that is already initialized; if the core is
        /// not ready yet, NavigateContent returns and initialization navigates instead.
        /// </summary>
        private static void OnContentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is CustomWebControl webControl)
            {
                webControl.RequestBrowserInitialization();
                webControl.Dispatcher.BeginInvoke(new Action(webControl.NavigateContent), System.Windows.Threading.DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Writes a JPEG of the current page to the temp folder and returns its path, or an empty
        /// string when no core exists. ignoreVisibility lets a hidden control be captured, but it
        /// still needs IsLoaded and content.
        /// </summary>
        public async Task<string> CapturePreviewToJpegFileAsync()
        {
            await InitializeBrowserAsync(true).ConfigureAwait(continueOnCapturedContext: true);

            if (this.browser?.CoreWebView2 is null)
            {
                return string.Empty;
            }

            // The name comes from local time down to ten-thousandths of a second; FileMode.Create
            // overwrites any file with the same name.
            string tempPath = Path.Combine(Path.GetTempPath(), $"{DateTime.Now:yyyyMMddHHmmssffff}.jpg");
            // The using block closes the stream before the path is returned, and FileShare.Read
            // lets others read the file while it is being written.
            using (var fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                await this.browser.CoreWebView2
                    .CapturePreviewAsync(CoreWebView2CapturePreviewImageFormat.Jpeg, fs)
                    .ConfigureAwait(true);
            }

            return tempPath;
        }

        /// <summary>
        /// Registers both properties with a null default and the same change callback.
        /// </summary>
        static CustomWebControl()
        {
            HtmlContentProperty = DependencyProperty.Register("HtmlContent", typeof(string), typeof(CustomWebControl), new PropertyMetadata(null, OnContentChanged));
            UrlContentProperty = DependencyProperty.Register("UrlContent", typeof(string), typeof(CustomWebControl), new PropertyMetadata(null, OnContentChanged));
        }
    }
}
