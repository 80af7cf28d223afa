/*
 * Wraps the WebBrowser that shows GoogleEarth.html and forwards position, heading, camera and
 * scale updates to JavaScript functions of that page. Every call goes through the control's
 * Dispatcher, so callers may be on any thread.
 */
using System;
using System.Windows.Controls;
using GPS;
using System.Windows;

namespace NorleZo
{
    public class GoogleEarth
    {
        private WebBrowser googleEarthBrowser;

        public GoogleEarth(WebBrowser googleEarthBrowser)
        {
            this.googleEarthBrowser = googleEarthBrowser;
            // GetFullPath resolves the relative name against the current working directory, so the
            // page is looked up there.
            this.googleEarthBrowser.Navigate(new Uri(System.IO.Path.GetFullPath("GoogleEarth.html")));
        }

        public void SetCoordinates(Coordinates coordinates)
        {
            JavascriptFunction("SetModelCoordinates", coordinates.Latitude, coordinates.Longitude);
        }

        internal void SetHeading(double heading)
        {
            JavascriptFunction("SetModelHeading", heading);
        }

        internal void SetCameraFollow(bool follow)
        {
            JavascriptFunction("SetCameraFollow", follow);
        }

        private void JavascriptFunction(String functionName, params Object[] args)
        {
            // Invoke runs the script on the UI thread and blocks the calling thread, such as the
            // engine's timer thread, until it has finished.
            googleEarthBrowser.Dispatcher.Invoke(new Action(() =>
            {
                googleEarthBrowser.InvokeScript(functionName, args);
            }));
        }

        internal void SetModelScale(double modelScale)
        {
            googleEarthBrowser.Dispatcher.Invoke(new Action(() =>
            {
                googleEarthBrowser.InvokeScript("SetModelScale", modelScale);
            }));
        }

    }
}
