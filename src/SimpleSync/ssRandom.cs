/*
 * Seeded xorshift pseudo-random generator whose four state words are static. Every caller in the
 * process draws from one shared sequence, so the same seed with the same call order replays the
 * same numbers. Each draw advances the state once, and the other methods scale or reduce that one
 * value.
 */
namespace SimpleSync
{
    public class ssRandom : SingletonMonoBehaviour<ssRandom>
    {
        static uint x;
        static uint y;
        static uint z;
        static uint w;
        private static void Init(uint _seed)
        {
            // A seed of 0 is ignored and the previous state kept.
            if (_seed == 0) return;

            x = _seed;
            y = _seed << 8;
            z = _seed << 24;
            w = _seed << 16;
        }
        public static uint Rand()
        {
            uint t;
            t = (x ^ (x << 11));
            x = y; y = z; z = w;
            w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
            return w;
        }
        public static uint _rand(uint _max)
        {
            uint t;
            t = (x ^ (x << 11));
            x = y; y = z; z = w;
            w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
            // The result is in 0 to _max - 1; a _max of 0 throws DivideByZeroException.
            return (uint)(w % _max);
        }
        public static float rand_f32()
        {
            uint t;
            t = (x ^ (x << 11));
            x = y; y = z; z = w;
            w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));

            // Dividing by 2^32 maps the 32-bit value into the range 0 to about 1.
            return (float)w * 1.0f / 4294967296.0f;
        }

        public static float rand_f32(float _bottom, float _top)
        {
            return rand_f32() * (_top - _bottom) + _bottom;
        }

        // ---- Draw From API

        public static void rand_init(uint _seed)
        {
            Init(_seed);
        }

        public static float rand_f32_clamp(float _min, float _max)
        {
            return rand_f32(_min, _max);
        }

        public static uint rand_u32_clamp(uint _min, uint _max)
        {
            // The cast truncates toward zero, so for _min 2 and _max 5 a draw of 4.7 yields 4.
            return (uint)rand_f32(_min, _max);

        }

        public static int rand_s32_clamp(int _min, int _max)
        {
            return (int)rand_f32(_min, _max);
        }

        public static uint rand_u32(uint _max)
        {
            return (uint)_rand(_max);
        }

        public static int rand_s32(uint _max)
        {
            return (int)_rand(_max);
        }
        public static uint rand_u32(int _max)
        {
            return (uint)_rand((uint)_max);
        }

        public static int rand_s32(int _max)
        {
            return (int)_rand((uint)_max);
        }
    }
}
