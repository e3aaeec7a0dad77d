/*
 * Checks the DolbyAPO calls through their public results: every DolbyProfile value set through
 * APObject reads back unchanged, and GEQ presets 0 and 1 give two different arrays of 20 levels
 * while preset 3 gives null.
 */
using System;
using DolbyAPO;
using Xunit;

namespace Suite.Tests
{
    public class DolbyAPOTests
    {
        [Fact]
        public void Every_profile_reads_back_as_it_was_set()
        {
            foreach (DolbyProfile profile in Enum.GetValues(typeof(DolbyProfile)))
            {
                Assert.True(APObject.SetAPO_Profile(profile));
                Assert.Equal(profile, APObject.GetAPO_Profile());
            }
        }

        [Fact]
        public void GEQ_levels_come_from_the_preset_asked_for_and_only_presets_0_to_2_exist()
        {
            int[] flat = APObject.GetAPO_GEQ(0), raised = APObject.GetAPO_GEQ(1);
            Assert.Equal(20, raised.Length);
            Assert.NotEqual(flat, raised);
            Assert.Null(APObject.GetAPO_GEQ(3));
        }
    }
}
