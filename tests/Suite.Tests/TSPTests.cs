/*
 * Checks that TspController sends a model's table to NvFunc.dll as triples, reading the result
 * back through the DLL's StandIn_GetTSP export. An unknown model leaves a table set earlier
 * through EnableTSP in place.
 */
using System;
using System.Runtime.InteropServices;
using TSP;
using Xunit;

namespace Suite.Tests
{
    public class TSPTests
    {
        // Reads back the table the NvFunc.dll stand-in holds.
        [DllImport("NvFunc.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int StandIn_GetTSP(uint[] table, int max);

        private static uint[] DriverTable()
        {
            var table = new uint[32];
            // StandIn_GetTSP returns how many entries it filled, and the array is cut down to that
            // count.
            Array.Resize(ref table, StandIn_GetTSP(table, table.Length));
            return table;
        }

        [Fact]
        public void InitBSOC_sends_the_model_table_as_triples()
        {
            TspController.Instance.InitBSOC("AM68XJ");
            Assert.Equal(new uint[] { 60, 80, 0, 80, 100, 1 }, DriverTable());
        }

        [Fact]
        public void An_unknown_model_sends_nothing()
        {
            Assert.True(TspController.EnableTSP(new uint[] { 1, 2, 3 }, 3));
            TspController.Instance.InitBSOC("NoSuchModel");
            Assert.Equal(new uint[] { 1, 2, 3 }, DriverTable());
        }
    }
}
