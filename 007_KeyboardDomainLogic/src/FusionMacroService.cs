using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using KeyboardModel;

namespace KeyboardDomainLogic
{
    /// <summary>
    /// The saved macros, and the key matrix and macro slots of the keyboard firmware. A matrix entry is four
    /// bytes: the assignment type, the firmware macro slot, then two zero bytes; an all-zero entry keeps the
    /// key's own function. Macro types 3, 4 and 10 are the play modes stored with each macro.
    /// </summary>
    public static class FusionMacroService
    {
        public static ObservableCollection<HotkeyMacroDateTime> _Macros = new ObservableCollection<HotkeyMacroDateTime>();
        public static List<string> numbers = new List<string>();
        public static int newMacroIndex = 0;

        private static byte[] keyMatrix = new byte[IteKeyBoard.KeyMatrixSize];
        private static readonly byte[] macroContent = new byte[IteKeyBoard.MacroSize];

        /// <summary>Adds the name of every loaded macro to numbers, in list order.</summary>
        public static void GetList()
        {
            foreach (HotkeyMacroDateTime macro in _Macros)
            {
                numbers.Add(macro.Title);
            }
        }

        public static void LoadKeyMatrixValue()
        {
            FusionController.LoadKeyMatrixValue();
            keyMatrix = FromHex(FusionController.returnCurrentProfileKeyMatrix(), IteKeyBoard.KeyMatrixSize);
        }

        public static void SetKeyMatrixValue()
        {
            FusionController.UpdateMatrixAll(ToHex(keyMatrix));
            FusionController.SetKeyMatrixValue();
        }

        public static byte GetByteInKeyMatrix(int index)
        {
            return keyMatrix[index];
        }

        /// <summary>Assigns a basic function (type, macro slot) to a key; 0, 0 gives the key back its own function.</summary>
        public static void BasicHotkey2Matrix(int type, int slot, int matrixIndex)
        {
            SetEntry(matrixIndex, type, slot);
        }

        /// <summary>Assigns the macro in a firmware slot to a key, played in the macro's mode.</summary>
        public static void Macrokey2GroupMatrixWithMode(int slot, int mode, int matrixIndex)
        {
            SetEntry(matrixIndex, mode, slot);
        }

        private static void SetEntry(int matrixIndex, int type, int slot)
        {
            keyMatrix[matrixIndex * 4] = (byte)type;
            keyMatrix[matrixIndex * 4 + 1] = (byte)slot;
            keyMatrix[matrixIndex * 4 + 2] = 0;
            keyMatrix[matrixIndex * 4 + 3] = 0;
        }

        /// <summary>Reads a firmware macro slot for GetByteInMacroContent.</summary>
        public static void ReadMacroContentFromFW(int slot)
        {
            FusionController.GetMacroContent4Basic(slot);
            for (int i = 0; i < macroContent.Length; i++)
            {
                macroContent[i] = FusionController.myIteKeyBoard.GetByteInBuffer(i);
            }
        }

        public static byte GetByteInMacroContent(int index)
        {
            return macroContent[index];
        }

        /// <summary>Writes the saved macro with this one-based Id into firmware slot Id - 1.</summary>
        public static void setMacroContentToFW(int macroId)
        {
            FusionController.SetMacroContent4Basic(macroId - 1, Helpers.LoadMacroDetailsFromXml(macroId));
        }

        internal static string ToHex(byte[] bytes)
        {
            StringBuilder text = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) text.Append(b.ToString("X2"));
            return text.ToString();
        }

        internal static byte[] FromHex(string text, int size)
        {
            byte[] bytes = new byte[size];
            for (int i = 0; i < size && i * 2 + 1 < text.Length; i++)
            {
                bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
