using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace McuFwUpdate.IT8297
{
    /// <summary>
    /// P/Invoke bindings for GHidApi.dll, using the Cdecl convention. The DLL must be locatable at
    /// run time, otherwise each call throws DllNotFoundException.
    /// </summary>
    public class InvkGHidApi
    {
        private const string ModuleName = "GHidApi.dll";

        //
        // Description:
        //      Specify which VGP want to connect.
        //
        // Argument:
        //      VendorID : 
        //          Vendor ID that added into GHidDevice.exe during device enumeration later.
        //      ProductID :
        //          Product ID that added into GHidDevice.exe during device enumeration later.
        //      CustomDeviceUP : 
        //          Assigned custom Usage Page.
        //      CustomDeviceP : 
        //          Assigned custom Usage.
        //      LengthInfo : [OUT]
        //          Length of feature, InputReport and OutputReport.
        //
        // Return:
        //      GH_HID_DEVICE_RET type.
        //      If  GH_HID_DEVICE_RET > 0, the value is the number of devices that match VID, PID, UP and U.
        //      If  GH_HID_DEVICE_RET < 0, the function on error, return negative value.
        //      If device requested is not found in the listed, it will return GH_DEVICE_REQUEST_NOT_FOUND.
        //
        [DllImport("GHidApi.dll", EntryPoint = "dllexp_ConnectDevice", ExactSpelling = true,
            CallingConvention = CallingConvention.Cdecl)]
        public extern static int ConnectDevice(UInt16 VendorID, UInt16 ProductID, UInt16 CustomDeviceUP, UInt16 CustomDeviceP, [Out] HID_ReportByteLengt[] LengthInfo);
        //
        // Description:
        //      Disconnect from the VGP.
        //
        // Argument:
        //      VendorID : 
        //          Vendor ID that added into GHidDevice.exe during device enumeration later.
        //      ProductID :
        //          Product ID that added into GHidDevice.exe during device enumeration later.
        //      DeviceNum : 
        //          Device number, start from 0
        //
        // Return:
        //      GH_HID_DEVICE_RET type.
        //      If  GH_HID_DEVICE_RET > 0, the value is the number of devices that match VID, PID, UP and U.
        //      If  GH_HID_DEVICE_RET < 0, the function on error, return negative value.
        //      If device requested is not found in the listed, it will return GH_DEVICE_REQUEST_NOT_FOUND.
        //
        [DllImport("GHidApi.dll", EntryPoint = "dllexp_DisconnectDevice", ExactSpelling = true,
            CallingConvention = CallingConvention.Cdecl)]
        public extern static int DisconnectDevice(UInt16 VendorID, UInt16 ProductID, Byte DeviceNum);
        //
        // Description:
        //      Get all connected devices that with the same VID and PID.
        //
        // Argument:
        //      VendorID :
        //          Vendor ID that added into GHidDevice.exe during device enumeration later.
        //      ProductID :
        //          Product ID that added into GHidDevice.exe during device enumeration later.
        //      devList [OUT] :
        //          Connected devices list.
        //
        // Return:
        //      GH_HID_DEVICE_RET type.
        //      If  GH_HID_DEVICE_RET > 0, the value is the number of devices that match VID and PID.
        //      If  GH_HID_DEVICE_RET < 0, the function on error, return negative value.
        //      If device requested is not found in the listed, it will return GH_DEVICE_REQUEST_NOT_FOUND.
        //
        [DllImport("GHidApi.dll", EntryPoint = "dllexp_GetConnectedList", ExactSpelling = true,
            CallingConvention = CallingConvention.Cdecl)]
        public extern static int GetConnectedList(UInt16 VendorID, UInt16 ProductID, [Out]Connected_Devices[] devList);
        //
        // Description:
        //      Write some data to the device via outputReport.
        //
        // Argument:
        //      VendorID :
        //          Vendor ID that added into GHidDevice.exe during device enumeration later.
        //      ProductID :
        //          Product ID that added into GHidDevice.exe during device enumeration later.
        //      DeviceNum :
        //          Device number, start from 0.
        //      Data :
        //          The input data.
        //      DataSize :
        //          The size of the input data, cannot exceed 64 bytes.
        //
        // Return:
        //      GH_HID_DEVICE_RET type; data transfer status code.
        //      GH_SUCCESS = 0 if function succeeded.
        //      If function on error, return the negative value.
        //      If device requested is not found in the listed, it will return GH_DEVICE_REQUEST_NOT_FOUND.
        //
        [DllImport("GHidApi.dll", EntryPoint = "dllexp_WriteDataToDevice", ExactSpelling = true,
            CallingConvention = CallingConvention.Cdecl)]
        public extern static int WriteDataToDevice(UInt16 VendorID, UInt16 ProductID, Byte DeviceNum, Byte[] Data, Byte DataSize);
        //
        // Description:
        //      Read some data from the device via inputReport.
        //
        // Argument:
        //      VendorID :
        //          Vendor ID that added into GHidDevice.exe during device enumeration later.
        //      ProductID :
        //          Product ID that added into GHidDevice.exe during device enumeration later.
        //      DeviceNum :
        //          Device number, start from 0.
        //      Data [OUT] :
        //          The output data.
        //      DataSize :
        //          The size of data that you want to read.
        //
        // Return:
        //      GH_HID_DEVICE_RET type; data transfer status code.
        //      GH_SUCCESS = 0 if function succeeded.
        //      If function on error, return the negative value.
        //      If device requested is not found in the listed, it will return GH_DEVICE_REQUEST_NOT_FOUND.
        //
        [DllImport("GHidApi.dll", EntryPoint = "dllexp_ReadDataFromDevice", ExactSpelling = true,
            CallingConvention = CallingConvention.Cdecl)]
        public extern static int ReadDataFromDevice(UInt16 VendorID, UInt16 ProductID, Byte DeviceNum, Byte[] Data, Byte DataSize);
    }
}
