// Stand-in for a gamepad: an SDL virtual game controller that MonoGame maps like a real one.
// Its buttons and sticks are set by calls; the game reads them through GamePad.GetState.
using System;
using System.Runtime.InteropServices;

namespace VirtualPads
{
    public class VirtualPad
    {
        const string sdl = "libSDL2-2.0.so.0";
        const ushort descVersion = 1;
        const ushort joystickTypeGameController = 1;

        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendorId, productId, padding;
            public uint buttonMask, axisMask;
            public IntPtr name, userdata, update, setPlayerIndex, rumble, rumbleTriggers, setLed, sendEffect;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        delegate int RumbleHandler(IntPtr userdata, ushort lowFrequency, ushort highFrequency);

        [DllImport(sdl)]
        static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);

        [DllImport(sdl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(sdl)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(sdl)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        /// <summary>
        /// SDL game-controller button numbers, as the lines on standard input name them.
        /// </summary>
        public enum Button
        {
            A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6,
            DPadUp = 11, DPadDown = 12, DPadLeft = 13, DPadRight = 14
        }

        IntPtr joystick;
        RumbleHandler rumbleHandler;

        /// <summary>
        /// The motor strengths (0..1) the game last set, as a pad's motors would run.
        /// </summary>
        public float LeftMotor, RightMotor;

        /// <summary>
        /// Attaches a controller with 15 buttons and 6 axes. SDL must be initialised, which it is
        /// once the Game is constructed.
        /// </summary>
        public VirtualPad()
        {
            rumbleHandler = OnRumble;

            VirtualJoystickDesc desc = new VirtualJoystickDesc();
            desc.version = descVersion;
            desc.type = joystickTypeGameController;
            desc.naxes = 6;
            desc.nbuttons = 15;
            desc.rumble = Marshal.GetFunctionPointerForDelegate(rumbleHandler);

            int index = SDL_JoystickAttachVirtualEx(ref desc);
            if (index < 0)
                throw new InvalidOperationException("SDL could not attach a virtual controller.");
            joystick = SDL_JoystickOpen(index);
        }

        int OnRumble(IntPtr userdata, ushort lowFrequency, ushort highFrequency)
        {
            LeftMotor = lowFrequency / 65535f;
            RightMotor = highFrequency / 65535f;
            return 0;
        }

        public void SetButton(Button button, bool down)
        {
            SDL_JoystickSetVirtualButton(joystick, (int)button, (byte)(down ? 1 : 0));
        }

        /// <summary>
        /// Sets a stick in XNA's convention: -1..1, y up. SDL's y axis points down.
        /// </summary>
        public void SetStick(bool right, float x, float y)
        {
            int axis = right ? 2 : 0;
            SDL_JoystickSetVirtualAxis(joystick, axis, ToAxis(x));
            SDL_JoystickSetVirtualAxis(joystick, axis + 1, ToAxis(-y));
        }

        static short ToAxis(float value)
        {
            return (short)(MathF.Max(-1, MathF.Min(1, value)) * 32767);
        }
    }
}
