using BoltConfig.Devices;
using Xunit;

namespace BoltConfig.Tests
{
	public class DeviceModelTests
	{
		private static DeviceRegistry RegistryWithOneOfEach(out Device charger)
		{
			DeviceRegistry registry = new DeviceRegistry();
			// The Title's model and Code give MappedCode. Code 5 with CS4 gives 5, with CS8 gives
			// 37. Code 1 with CS12 gives 13.
			charger = new Device("CS4-TX Lab", "127.0.0.21");
			charger.Code = 5;
			charger.Entries[1] = new PocketTransmitterDevice("TX-1001", 1, "00:11:22:33:44:01", "");
			charger.Entries[2] = new PocketReceiverDevice("RX460E-2002", 2, "00:11:22:33:44:02", "");
			registry.Add("charger", charger);
			registry.Add("multichannel", new MultichannelDevice("00:11:22:33:44:10", "127.0.0.22"));
			registry.Add("stationary", new StationaryDevice("00:11:22:33:44:20", "127.0.0.23"));
			return registry;
		}

		[Fact]
		public void RegistryFindsEachDeviceByItsTypeAndForgetsRemovedOnes()
		{
			Device charger;
			DeviceRegistry registry = RegistryWithOneOfEach(out charger);
			Device foundCharger;
			MultichannelDevice multichannel;
			StationaryDevice stationary;

			Assert.True(registry.TryGetCharger("charger", out foundCharger));
			Assert.Same(charger, foundCharger);
			Assert.True(registry.TryGetMultichannel("multichannel", out multichannel));
			Assert.Equal(DeviceType.Multichannel, multichannel.Kind);
			Assert.True(registry.TryGetStationary("stationary", out stationary));
			Assert.Equal(DeviceType.Stationary, stationary.Kind);
			Assert.False(registry.TryGetCharger("unknown", out foundCharger));

			Assert.True(registry.Remove("charger"));
			Assert.False(registry.Contains("charger"));
			Assert.Equal(2, registry.Count);
		}

		[Fact]
		public void RegistryRefusesASecondDeviceUnderTheSameKey()
		{
			Device charger;
			DeviceRegistry registry = RegistryWithOneOfEach(out charger);
			using (MessageBoxes boxes = new MessageBoxes())
			{
				// A second Add under a taken key shows one message box and keeps the first device.
				registry.Add("charger", new Device("CS8-TX Other", "127.0.0.99"));
				Assert.Single(boxes.Shown);
			}
			Assert.Same(charger, registry["charger"]);
		}

		[Fact]
		public void ChargerSlotsHoldTheirDevicesAndTheSlotCountFollowsTheModel()
		{
			Device charger;
			DeviceRegistry registry = RegistryWithOneOfEach(out charger);
			DeviceRecord record;

			Assert.True(registry.TryGetChannel("charger", 1, out record));
			Assert.Equal(DeviceType.PocketTransmitter, record.Kind);
			Assert.True(registry.TryGetChannel("charger", 2, out record));
			Assert.Equal(DeviceType.PocketReceiver, record.Kind);
			// Slot 3 holds nothing, so the lookup fails.
			Assert.False(registry.TryGetChannel("charger", 3, out record));

			Assert.Equal(5, charger.MappedCode);
			charger.Title = "CS8-TX Lab";
			Assert.Equal(37, charger.MappedCode);
			charger.Code = 1;
			charger.Title = "CS12-H Lab";
			Assert.Equal(13, charger.MappedCode);
		}

		[Fact]
		public void VersionAndIndexHelpersGiveWhatTheListsShow()
		{
			// "FW_V2_3.117" becomes "2.03", and null becomes "".
			Assert.Equal("2.03", Device.NormalizeVersion("FW_V2_3.117"));
			Assert.Equal("", Device.NormalizeVersion(null));
			Assert.Equal("11", Device.DecrementNumber("12"));
			using (MessageBoxes boxes = new MessageBoxes())
			{
				// Text that is not a number gives "" and one message box.
				Assert.Equal("", Device.DecrementNumber("twelve"));
				Assert.Single(boxes.Shown);
			}
			Device charger = new Device("CS4-TX", "127.0.0.21");
			charger.Index = 7;
			// NextIndex is Index plus one: 7 gives 8.
			Assert.Equal(8, charger.NextIndex);
		}
	}
}
