/*
 * Holds the screen-scaling, color, time and asset-path helpers. The 1280x720 layout is fitted to
 * the real screen, packed RGBA numbers become UIColor values, seconds become milliseconds, and
 * asset paths are localized. initailze must run before offsetX, offsetY or renderScale are read,
 * since they start at zero.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Sce.PlayStation.HighLevel.UI;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Audio;

namespace Torrifen
{
    public enum ImageAlignment
    {
        Left,
        Center,
        Right
    }

    public enum UILanguage
    {
        English
    }

    public static class Util
    {
        public const int stageNum = 5;
        
        public const float baseWidth = 1280;
        public const float baseHeight = 720;

        public const float itemWidth = 160;
        public const float itemHeight = 160;

        public const float nextWidth = 130;
        public const float nextHeight = 130;

        public const float torrifenScale = 1.2f;

        public static float offsetX = 0;
        public static float offsetY = 0;
        public static float renderScale = 0;

        public static void initailze(float width, float height)
        {
            float rateX = width / baseWidth;
            float rateY = height / baseHeight;

            // The smaller ratio keeps the whole layout visible. For 1920x1200, rateX is 1.5 and
            // rateY is about 1.667, so the scale is 1.5 and offsetY is (1200-1080)/2 = 60.
            renderScale = rateX < rateY ? rateX : rateY;

            offsetX = (width-(baseWidth*renderScale))/2;
            offsetY = (height-(baseHeight*renderScale))/2;
        }

        public static int sec(int second)
        {
            return second*1000;
        }

        public static UIColor color(long color)
        {
            float r = 0f;
            float g = 0f;
            float b = 0f;
            float a = 0f;

            // The value is read as 0xRRGGBBAA, so 0xff000080 gives r = 1 and a of about 0.502.
            r = ((color>>24) & 0xff)/255.0f;
            g = ((color>>16) & 0xff)/255.0f;
            b = ((color>>8) & 0xff)/255.0f;
            a = ((color) & 0xff)/255.0f;

            return new UIColor(r, g, b, a);
        }

        public static UIColor color(long color, float alpha)
        {
            // Clears the alpha byte and puts alpha (0 to 1) scaled to 0 to 255 in its place, with
            // the fraction truncated.
            long tmp = color & 0xffffff00;
            tmp += (long)(alpha*255);
            return Util.color(tmp);
        }

        public static UIColor color(int r, int g, int b)
        {
            // Only values above 255 are clamped; lower values pass through unchanged.
            r = (r > 255) ? 255 : r;
            g = (g > 255) ? 255 : g;
            b = (b > 255) ? 255 : b;

            long color = (r<<24) | (g<<16) | (b << 8) | 0xff;

            return Util.color(color);
        }

        public static UIColor color(int r, int g, int b, int a)
        {
            r = (r > 255) ? 255 : r;
            g = (g > 255) ? 255 : g;
            b = (b > 255) ? 255 : b;
            a = (a > 255) ? 255 : a;

            long color = (r<<24) | (g<<16) | (b << 8) | a;

            return Util.color(color);
        }

        public static string name(string name)
        {
            string path = name;
            // For any language other than ja-JP, /Application/assets/a.png becomes
            // /Application/assets/en/a.png. Paths without that prefix are left unchanged.
            if (Sce.PlayStation.Core.Environment.SystemParameters.Language != "ja-JP")
            {
                path = Regex.Replace(name, "^/Application/assets/", "/Application/assets/en/");

                // 英語版ファイルが存在しない時は通常優先
                if (!File.Exists(path))
                {
                    path = name;
                }
            }

            return path;
        }
    }
}
