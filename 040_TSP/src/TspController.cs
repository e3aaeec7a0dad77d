/*
 * Loads a model's battery limit settings from an XML resource embedded in the assembly and passes
 * them, flattened into one uint array, to the native EnableTSP function. Callers use the shared
 * Instance, which is created on first access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace TSP
{
	public class TspController
	{
		[DllImport("NvFunc.dll", EntryPoint = "EnableTSP", CallingConvention = CallingConvention.Cdecl)]
		public static extern bool EnableTSP(uint[] batteryLimitsData, int length);
		private static TspController m_instance;

		public static TspController Instance
		{
			get
			{
				return m_instance ?? (m_instance = new TspController());
			}
		}



		public void InitBSOC(string model)
		{
			try
			{
				var bSOCarr = new List<uint>();

				string xmlName = "TSP.Resource." + model + ".xml";

				XmlDocument BSOC = new XmlDocument();
				Stream stream = GetType().Assembly.GetManifestResourceStream(xmlName);
				StreamReader reader = new StreamReader(stream);
				string XMLText = reader.ReadToEnd();
				reader.Close();
				BSOC.LoadXml(XMLText);

				XmlNode list = BSOC.SelectSingleNode("BSOC");


				// Each value element adds three numbers in the order threshold, limit, static, so
				// two elements give a six-entry array.
				foreach (XmlNode cellNode in list.ChildNodes)
				{
					if (cellNode.Name == "value")
					{
						// If a value element lacks any of the three attributes, the method returns
						// without calling EnableTSP.
						if (cellNode.Attributes["threshold"] != null)
						{
							uint t = uint.Parse(cellNode.Attributes["threshold"].Value);
							bSOCarr.Add(t);
						}
						else return;

						if (cellNode.Attributes["limit"] != null)
						{
							uint l = uint.Parse(cellNode.Attributes["limit"].Value);
							bSOCarr.Add(l);
						}
						else return;

						if (cellNode.Attributes["static"] != null)
						{
							uint s = uint.Parse(cellNode.Attributes["static"].Value);
							bSOCarr.Add(s);
						}
						else return;
					
					}
					
				}

				uint[] arr = bSOCarr.ToArray();

				// The length passed is the count of numbers, not of triples.
				EnableTSP(arr, arr.Length);
			}
			catch (Exception)
			{
				// A missing resource or BSOC node, or an unparsable attribute, ends here silently.
				return;
			}

			
		}
	}
}
