/*
 * Keeps one static flag shared across the whole process; it reads false until a caller sets it.
 */
using System;

namespace ElleLix.HistClient.Util
{
    public static class FlexLicense
    {
        private static Boolean flexflagStatus = false;

        public static Boolean FlexflagStatus { get => flexflagStatus; set => flexflagStatus = value; }
    }
}
