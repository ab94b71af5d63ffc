/*
 * Rounds a DateTime to a multiple of a TimeSpan by tick arithmetic and keeps its Kind. A zero span
 * divides by zero.
 */
using System;

namespace Ex {
 public static class Extentions {

        public static DateTime RoundUp(this DateTime dt, TimeSpan d) {
            var delta = dt.Ticks % d.Ticks;
            return new DateTime(dt.Ticks + (delta == 0 ? 0 : d.Ticks - delta), dt.Kind);
        }

        public static DateTime RoundDown(this DateTime dt, TimeSpan d) {
            var delta = dt.Ticks % d.Ticks;
            return new DateTime(dt.Ticks - delta, dt.Kind);
        }

        public static DateTime RoundToNearest(this DateTime dt, TimeSpan d) {
            var delta = dt.Ticks % d.Ticks;
            // An exact half rounds down. With a 15-minute span, 10:07:30 gives a delta of 7.5
            // minutes, which is not greater than half, so the result is 10:00.
            bool roundUp = delta > d.Ticks / 2;
            var offset = roundUp ? d.Ticks : 0;

            return new DateTime(dt.Ticks + offset - delta, dt.Kind);
        }
    }
}
