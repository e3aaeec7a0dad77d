/*
 * Reads lists from XML files embedded in the assembly, each with a root element named DB. PoolIni
 * and M_extend return the name attribute of every child of that root, from Compare.xml and
 * Extend.xml respectively. ObjectCollect returns the trimmed text of the children under the
 * Compare.xml entry whose name equals the input. Every call opens and parses the resource again
 * and returns a new list.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace ucNotebook.Helper
{
    public static class DrDB
    {
        public static string Dr_DB = null;

        //three percent db
        private static string[] threePercent = new string[3] { "3DMarkICFDemo", "3DMark11", "3DMarkICFWorkload" };

        public static ArrayList ObjectPool = new ArrayList();

        public static ArrayList PoolIni()
        {
            return _poolini();
        }

        /// <summary>
        /// The local ObjectPool hides the static field of the same name, so this call returns a new
        /// list and leaves the static one as it was.
        /// </summary>
        private static ArrayList _poolini()
        {
            ArrayList ObjectPool = new ArrayList();
            StreamReader srd = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ucNotebook.Helper.Compare.xml"));
            XmlDocument docter = new XmlDocument();
            docter.LoadXml(srd.ReadToEnd());
            XmlNode node = docter.SelectSingleNode("DB");
            foreach (XmlNode docNode in node.ChildNodes)
            {
                ObjectPool.Add(docNode.Attributes["name"].Value);
            }
            return ObjectPool;
        }

        public static ArrayList ObjectCollect(ref string input)
        {
            return ObjectCollecting(input);
        }

        /// <summary>
        /// Names are compared exactly and case-sensitively. With no match the list is empty, and
        /// with several matching entries their children are appended in document order. A child of
        /// DB without a name attribute throws NullReferenceException.
        /// </summary>
        private static ArrayList ObjectCollecting(string input)
        {
            ArrayList Running = new ArrayList();
            StreamReader srd = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ucNotebook.Helper.Compare.xml"));
            XmlDocument docter = new XmlDocument();
            docter.LoadXml(srd.ReadToEnd());
            XmlNode node = docter.SelectSingleNode("DB");
            foreach (XmlNode docNode in node.ChildNodes)
            {
                if (docNode.Attributes["name"].Value == input)
                {
                    foreach (XmlNode childNode in docNode.ChildNodes)
                    {
                        Running.Add(childNode.InnerText.Trim());
                    }
                }
            }
            return Running;
        }

        /// <summary>
        /// Exact, case-sensitive membership test against the three names in threePercent.
        /// </summary>
        public static bool ThreePercent(string input)
        {
            bool trues = false;
            if (threePercent.Contains(input)) trues = true;
            return trues;
        }

        public static ArrayList M_extend()
        {
            return MediaExtend();
        }

        private static ArrayList MediaExtend()
        {
            ArrayList Linized = new ArrayList();
            StreamReader srd = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ucNotebook.Helper.Extend.xml"));
            XmlDocument docter = new XmlDocument();
            docter.LoadXml(srd.ReadToEnd());
            XmlNode node = docter.SelectSingleNode("DB");
            foreach (XmlNode docNode in node.ChildNodes)
            {
                Linized.Add(docNode.Attributes["name"].Value);
            }

            return Linized;
        }
    }
}
