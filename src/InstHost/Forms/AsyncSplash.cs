/*
 * Shows a splash form on its own STA thread with its own message loop, leaving the calling thread
 * free while text is on screen. The constructor starts that thread and polls until the form has
 * been shown or the thread has ended. The _started flag is set on both paths, so the wait also
 * ends if building the form throws. Message reads the form directly but writes through Invoke on
 * the splash thread. Dispose closes the form the same way, then disposes it and clears the
 * reference.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DotNet4Replacement;

namespace InstHost.Forms
{
    public class AsyncSplash : IDisposable
    {
        private SplashForm _form;
        private readonly object _syncRoot;
        /// <summary>
        /// Volatile so the polling loop in the constructor sees the write made on the splash
        /// thread.
        /// </summary>
        private volatile bool _started;

        public AsyncSplash(string text, bool centerScreen = true, Point position = default(Point))
        {
            _syncRoot = new object();

            //lager en separat tråd som starter opp splash
            Thread thread = new Thread(delegate()
            {
                try
                {
                    SplashForm form = new SplashForm { Message = text, Location = position };
                    form.StartPosition = centerScreen ? FormStartPosition.CenterScreen : FormStartPosition.Manual;
                    _form = form;

                    if (centerScreen)
                    {
                        try
                        {
                            Rectangle rr = Screen.FromControl(_form).WorkingArea;
                            // Math.Max keeps the corner inside the working area when the form is
                            // larger, e.g. area X 0, width 1000, form 1200 gives 0 instead of
                            // -100.
                            _form.Location = new Point(Math.Max(rr.X, rr.X + (rr.Width - _form.Width) / 2),
                                                       Math.Max(rr.Y, rr.Y + (rr.Height - _form.Height) / 2));
                        }
                        catch (Exception)
                        {}
                    }

                    _form.Shown += delegate { _started = true; };

                    //kjører applikasjonen
                    Application.Run(_form);
                }
                catch (Exception)
                {}
                finally
                {
                    _started = true;
                }
            });

            // Windows Forms needs a single-threaded apartment on the thread that runs the form.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Name = "AsyncSplash";
            thread.Start();

            while (!_started)
            {
                Thread.Sleep(15);
            }
        }

        public string Message
        {
            get
            {
                if (_form == null)
                {
                    return string.Empty;
                }

                return _form.IsDisposed ? string.Empty : _form.Message;
            }
            set
            {
                if (_form == null)
                {
                    return;
                }

                //hvis objektet har blitt disposed, skriver vi ikke noe til den.
                if (_form.IsDisposed)
                {
                    return;
                }

                // Invoke needs a window handle, so text set before the handle exists is dropped.
                if (_form.IsHandleCreated)
                    _form.Invoke(new DotNet4Replacement.Action(delegate()
                        {
                            _form.Message = value;
                        }));
            }
        }

        public void Dispose()
        {
            object syncKey = _syncRoot;
            if (_form == null)
            {
                return;
            }

            // Serializes concurrent Dispose calls so the form is closed and disposed only once.
            lock (syncKey)
            {
                try
                {
                    //må kjøre i UI tråden
                    _form.Invoke(new DotNet4Replacement.Action(_form.Close));

                    _form.Dispose();
                    // Clearing the field makes later Dispose and Message calls return early.
                    _form = null;
                }
                catch (Exception)
                {}
            }
        }
    }
}
