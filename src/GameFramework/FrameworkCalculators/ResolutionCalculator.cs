/*
 * Maps a fixed virtual resolution onto the device back buffer. Init copies the preferred back
 * buffer size and calls SetResolution. SetResolution pushes the size and full-screen mode to the
 * GraphicsDeviceManager and rebuilds the scale matrix, so Init must set Device before
 * SetResolution runs. SetVirtualResolution only marks the matrix dirty. GetTransformationMatrix
 * rebuilds it on the next request, which also refreshes ScalingFactor and ScreenSize.
 */
using Tellera.TelleraCore;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Tellera.GameFramework.FrameworkCalculators
{
    public class ResolutionCalculator
    {
        private static Matrix _scaleMatrix;
        private static float _aspectRatio;

        private static bool _fullScreen = true;
        private static bool _dirtyMatrix = true;

        private static Point _virtualScreen = new Point(320, 480);
        public static Rectangle ScreenSize;
        static public byte ScreenPadding = 10;

        public static Vector3 ScalingFactor;


        public const int BottomPadding = 110;
        public const int TopPadding = 110;

        public static GraphicsDeviceManager Device = null;

        public static Point Screen = new Point(320, 480);

        public static void Init(ref GraphicsDeviceManager device)
        {
            Device = device;
            Screen.X = device.PreferredBackBufferWidth;
            Screen.Y = device.PreferredBackBufferHeight;
            _dirtyMatrix = true;
            _fullScreen = true;
            SetResolution(Screen.X, Screen.Y, _fullScreen);
        }

        /// <summary>
        /// _aspectRatio is width over height as set by SetResolution: 768x1024 gives 0.75 and
        /// counts as fat, while 640x1136 gives about 0.56 and does not.
        /// </summary>
        public static bool IsFatScreen => _aspectRatio >= 0.73;

        public static Vector2 ScreenCentre => new Vector2(ScreenSize.Width, ScreenSize.Height)/2;

        public static Vector2 UsefulScreenCentre => new Vector2(UsefulScreenSize.X/2, UsefulScreenSize.Y/2);

        /// <summary>
        /// ScreenSize height minus the fixed 110 bottom padding, so 568 becomes 458.
        /// </summary>
        public static Vector2 UsefulScreenSize => new Vector2(ScreenSize.Width, ScreenSize.Height - BottomPadding);

        private static float ScreenHeight
        {
            get
            {
                // Virtual height stretched by the ratio of the Y and X scale factors, then
                // floored: virtual 320x480 on a 640x1136 screen gives 2.3667/2, so
                // floor(480*1.1833) = 568.
                var aspectRatio = (ScalingFactor.Y/ScalingFactor.X);
                return (int) Math.Floor(_virtualScreen.Y*aspectRatio);
            }
        }

        public static Matrix GetTransformationMatrix()
        {
            if (_dirtyMatrix)
                RecreateScaleMatrix();
            return _scaleMatrix;
        }

        public static void SetVirtualResolution(int width, int height)
        {
            _virtualScreen.X = width;
            _virtualScreen.Y = height;
            _dirtyMatrix = true;
        }

        public static void SetResolution(int width, int height, bool fullScreen)
        {
            Screen.X = width;
            Screen.Y = height;
            _aspectRatio = (float) width/height;
            _fullScreen = fullScreen;
            ApplyResolutionSettings();
        }

        private static void ApplyResolutionSettings()
        {
            _dirtyMatrix = true;
            Device.PreferredBackBufferWidth = Screen.X;
            Device.PreferredBackBufferHeight = Screen.Y;
            Device.IsFullScreen = _fullScreen;
            Device.ApplyChanges();

            RecreateScaleMatrix();
        }

        private static void RecreateScaleMatrix()
        {
            _dirtyMatrix = false;
            GetScalingFactor();

            // Y uses the X factor too, so scaling is uniform and the full virtual width fills the
            // screen width. The spare height shows up in ScreenSize instead: 320x568 in the
            // example above.
            Vector3 scale = new Vector3(ScalingFactor.X, ScalingFactor.X, ScalingFactor.Z);
            ScreenSize = new Rectangle(0, 0, _virtualScreen.X, (int) ScreenHeight);
            _scaleMatrix = Matrix.CreateScale(scale);
        }

        public static Vector3 GetScalingFactor()
        {
            var screenScaleByX = Screen.X/(float) _virtualScreen.X;
            var screenScaleByY = Screen.Y/(float) _virtualScreen.Y;
            ScalingFactor = new Vector3(screenScaleByX, screenScaleByY, 1f);
            return ScalingFactor;
        }
    }
}
