/*
 * Translates the DolbyProfile enum to and from pairs of integer codes for the native profile
 * calls, and passes equalizer reads and writes to the same native layer. The get and set methods
 * mirror each other: each enum value has one (main, sub) pair, and sub matters only under main
 * code 4. No state is kept.
 */
using wDolbyAPO;

namespace DolbyAPO {
    public enum DolbyProfile {
        MUSIC, MOVIE, GAME, VOICE, DYNAMIC, CUSTOM1, CUSTOM2, CUSTOM3, DISABLED
    }
    
    public static class APObject {
        /// <summary>
        /// Result starts false, so an enum value outside the switch returns false without any
        /// native call.
        /// </summary>
        public static bool SetAPO_Profile(DolbyProfile pfile) {
            bool result = false;
            switch (pfile) {
                case DolbyProfile.DISABLED:
                    result = NativeMethod.SetDolbyProfile(6, 0);
                    break;
                case DolbyProfile.MUSIC:
                    result = NativeMethod.SetDolbyProfile(1, 0);
                    break;
                case DolbyProfile.MOVIE:
                    result = NativeMethod.SetDolbyProfile(0, 0);
                    break;
                case DolbyProfile.GAME:
                    result = NativeMethod.SetDolbyProfile(2, 0);
                    break;
                case DolbyProfile.VOICE:
                    result = NativeMethod.SetDolbyProfile(3, 0);
                    break;
                case DolbyProfile.DYNAMIC:
                    result = NativeMethod.SetDolbyProfile(5, 0);
                    break;
                case DolbyProfile.CUSTOM1:
                    // The three custom profiles share main code 4 and differ only by sub code 4, 5
                    // or 6, which GetAPO_Profile reads back in its nested switch.
                    result = NativeMethod.SetDolbyProfile(4, 4);
                    break;
                case DolbyProfile.CUSTOM2:
                    result = NativeMethod.SetDolbyProfile(4, 5);
                    break;
                case DolbyProfile.CUSTOM3:
                    result = NativeMethod.SetDolbyProfile(4, 6);
                    break;
            }

            return result;
        }

        public static DolbyProfile GetAPO_Profile() {
            int main = 0, sub = 0;
            // The native result is ignored, so a failed read leaves main and sub at 0, which maps
            // to MOVIE.
            NativeMethod.GetDolbyProfile(ref main, ref sub);

            switch (main) {
                case 1:
                    return DolbyProfile.MUSIC;
                case 0:
                    return DolbyProfile.MOVIE;
                case 2:
                    return DolbyProfile.GAME;
                case 3:
                    return DolbyProfile.VOICE;
                case 5:
                    return DolbyProfile.DYNAMIC;
                case 6:
                    return DolbyProfile.DISABLED;
                case 4:
                    switch (sub) {
                        case 4:
                            return DolbyProfile.CUSTOM1;
                        case 5:
                            return DolbyProfile.CUSTOM2;
                        case 6:
                            return DolbyProfile.CUSTOM3;
                    }
                    break;
            }
            // Unknown main codes, and main 4 with a sub outside 4–6, fall through to DISABLED.
            return DolbyProfile.DISABLED;
        }

        public static int[] GetAPO_GEQ(int eq) {
            int[] value = new int[20];
            
            // Only 0, 1 and 2 reach the native call; any other eq returns null.
            if (eq != 0 && eq != 1 && eq != 2) return null;
            
            // Fills the 20-element buffer in place; its bool result is dropped, so the array
            // returns even on failure.
            NativeMethod.GetDolbyGEQ(eq, value);
            return value;
        }

        public static void SetAPO_GEQ(int eq) {
            // Unlike GetAPO_GEQ, eq is not range-checked here.
            NativeMethod.SetDolbyGEQ(eq);
        }   
    }
    
}
