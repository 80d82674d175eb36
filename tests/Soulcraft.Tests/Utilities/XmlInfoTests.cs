/*
 * Round trips a settings object through XmlInfo. SettingsData writes its own node with attributes
 * and two lists. It defers the BestFriend reference to a finished callback that runs at
 * LoadSaveFinished, after every object has been written or read, so the reference can point at an
 * object in Friends. The first test saves to a plain file and to a second file saved with the true
 * flag, then checks that the reference loads back as the same instance. The second test saves at
 * version 1 and checks that Volume, which is read only from version 2, stays 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Delta.Utilities.Xml;
using Delta.Utilities.Xml.Wrapper;
using Xunit;

namespace Soulcraft.Tests.Utilities
{
	public class XmlInfoTests : IDisposable
	{
		private class SettingsData : IXmlSavable
		{
			public string Name = "";
			public float Volume;
			public IList<IntWrapper> Levels = new List<IntWrapper>();
			public IList<SettingsData> Friends = new List<SettingsData>();
			public SettingsData BestFriend;
			private int identifier;

			public void SetIdentifier(int setIdentifier)
			{
				identifier = setIdentifier;
			}

			public int GetIdentifier(bool tellIfIdentifierNeeded)
			{
				// Asked with true it returns 1; otherwise it returns the value last passed to
				// SetIdentifier.
				return tellIfIdentifierNeeded ? 1 : identifier;
			}

			public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
			{
				XmlNode node = info.SaveToXml(parentNode, "Settings", this);
				node.AddAttribute("Name", Name);
				// Invariant culture writes 0.75 with a dot whatever the machine's locale, matching
				// the parse in LoadFromXml.
				node.AddAttribute("Volume", Volume.ToString(CultureInfo.InvariantCulture));
				info.ListToXml(node, "Levels", Levels);
				info.ListToXml(node, "Friends", Friends);
				if (BestFriend != null)
				{
					// Deferred to the finished callbacks, which run when LoadSaveFinished is
					// called after the lists are written.
					info.AddFinishedCallback(finishedInfo => finishedInfo.ReferenceToXml(node, "BestFriend", BestFriend));
				}
				return node;
			}

			public void LoadFromXml(XmlNode node, XmlInfo info)
			{
				Name = node.GetAttribute("Name", false);
				// Volume is read only when CheckVersion(2) holds, which it does not for data saved
				// at version 1; such data keep the default 0.
				if (info.CheckVersion(2))
				{
					Volume = float.Parse(node.GetAttribute("Volume", false), CultureInfo.InvariantCulture);
				}
				Levels = info.ListFromXml<IntWrapper>(node, "Levels");
				Friends = info.ListFromXml<SettingsData>(node, "Friends");
				info.AddFinishedCallback(finishedInfo =>
				{
					// The child is absent when BestFriend was null at save time.
					XmlNode bestFriendNode = node.GetChild("BestFriend", false);
					if (bestFriendNode != null)
					{
						BestFriend = finishedInfo.ReferenceFromXml<SettingsData>(bestFriendNode);
					}
				});
			}
		}

		private readonly string folder = Path.Combine(Path.GetTempPath(), "XmlInfoTests" + Guid.NewGuid(), "files");

		public void Dispose()
		{
			if (Directory.Exists(folder))
			{
				// Deletes the Guid folder that contains files, so nothing is left behind.
				Directory.Delete(Path.GetDirectoryName(folder), true);
			}
		}

		private static SettingsData CreateSettings()
		{
			SettingsData friend = new SettingsData { Name = "Friend" };
			return new SettingsData
			{
				Name = "Player",
				Volume = 0.75f,
				Levels = new List<IntWrapper> { new IntWrapper { Value = 3 }, new IntWrapper { Value = 7 } },
				Friends = new List<SettingsData> { friend },
				BestFriend = friend,
			};
		}

		private static SettingsData Load(XmlNode root)
		{
			XmlInfo info = new XmlInfo(root);
			SettingsData loaded = info.LoadFromXml<SettingsData>(root.GetChild("Settings", false));
			// Runs the deferred callbacks, the only place where BestFriend is set.
			info.LoadSaveFinished();
			return loaded;
		}

		[Fact]
		public void SettingsSavedToAFileLoadBackWithListsAndReferences()
		{
			Directory.CreateDirectory(folder);
			foreach (string fileName in new[] { "Plain.xml", "Settings.xml" })
			{
				XmlNode root = new XmlNode("Root", true);
				XmlInfo info = new XmlInfo(root, 2, LoadSaveMode.StaticMode);
				CreateSettings().SaveToXml(root, info);
				info.LoadSaveFinished();
				string path = Path.Combine(folder, fileName);
				// The second argument is true only for Settings.xml; the final assert shows that
				// this file no longer holds the text Player in readable form.
				Assert.True(root.Save(path, fileName == "Settings.xml", false));

				SettingsData loaded = Load(XmlNode.LoadFile(path));
				Assert.Equal("Player", loaded.Name);
				Assert.Equal(0.75f, loaded.Volume);
				Assert.Equal(new[] { 3, 7 }, new[] { loaded.Levels[0].Value, loaded.Levels[1].Value });
				// The same instance, not an equal copy: the reference resolved to the object
				// loaded into the list.
				Assert.Same(loaded.Friends[0], loaded.BestFriend);
			}
			Assert.DoesNotContain("Player", File.ReadAllText(Path.Combine(folder, "Settings.xml")));
		}

		[Fact]
		public void OlderVersionsSkipWhatTheyDoNotHold()
		{
			XmlNode root = new XmlNode("Root", true);
			XmlInfo info = new XmlInfo(root, 1, LoadSaveMode.InstanceMode);
			CreateSettings().SaveToXml(root, info);
			info.LoadSaveFinished();

			// Reparsed from text, so the load reads what was actually serialized.
			root = XmlNode.LoadSnippet(root.GetXmlText());
			XmlInfo loadInfo = new XmlInfo(root.GetChild("Settings", false));
			// The mode and version are read back from the Settings node itself.
			Assert.Equal(LoadSaveMode.InstanceMode, loadInfo.Mode);
			Assert.True(loadInfo.CheckVersion(0, 1));
			Assert.Equal(0f, Load(root).Volume);
		}
	}
}
