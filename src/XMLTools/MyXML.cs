using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Reflection;

namespace XMLTools
{
    /// <summary>
    /// This Class provides XML functionality for Simple Apps.
    /// 
    /// It emphasises on Direct simple access methods like validating XML against XML Schema with one line
    /// and accessing one Node on the fly with XPath using one line.
    /// </summary>
    public class MyXml
    {
        private static string err = "", warn = "";
        private static int errcount = 0;
        private static int warningcount = 0;

        /// <summary>
        /// Gets called by .NET when a XSD validation event happens.
        /// err and warn get filled with the Error and Warning
        /// messages of a xml validation against a xsd. 
        /// </summary>
        private static void ValidationCallback(
            object sender, ValidationEventArgs vea)
        {
            try
            {
                // distinguish the output if it is a warning or an error
                // results in a concatenated error or warning message
                if (vea.Severity == XmlSeverityType.Warning)
                {
                    // concatenate warning messages
                    warn = warn + "\nPlease Check the XML File\nXML File validity warning:\n" + vea.Message + "\n";
                    warningcount++;

                }
                else
                    if (vea.Severity == XmlSeverityType.Error)
                {
                    // concatenate error messages
                    err = err + vea.Message + "\n";
                    errcount++;
                }
            }
            catch (System.Exception caught)
            {
                MessageBox.Show("Error when getting validationcallback, Message=" + caught.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        public static bool IsXMLValid(string xmlfile, string xsdfile, out string errtxt, out string warningtxt)
        {
            bool success = true;
            errtxt = "";
            warningtxt = "";
            try
            {

                //validate if xsd xml files exist
                if (File.Exists(xmlfile) == false)
                {
                    MessageBox.Show("Problemfile " + xmlfile);
                    return false;
                }
                if (File.Exists(xsdfile) == false)
                {
                    MessageBox.Show("Problemfile " + xsdfile);
                    return false;
                }

                // Set the validation settings.
                XmlSchemaSet schemaset = new XmlSchemaSet();
                schemaset.Add("", xsdfile);
                schemaset.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);

                XmlDocument doc = new XmlDocument();
                doc.Schemas = schemaset;
                doc.Load(xmlfile);
                // force validation handler to be called
                // empty the messages
                err = "";
                errcount = 0;
                warn = "";
                warningcount = 0;
                doc.Validate(new ValidationEventHandler(ValidationCallback));

                // check if any error where made
                if (errcount != 0)
                {
                    errtxt = err;
                    success = false;
                }
                // check if any warnings where made
                if (warningcount != 0)
                {
                    warningtxt = warn;
                    success = false;
                }
                return success;
            }
            catch (System.Exception caught)
            {
                errtxt = "Error 301BPL XML-Docs not Valid: " + caught.Message;
                return false;
            }
        }

        public static bool IsXMLStringValid(string xmlText, string xsdfile, out string errtxt, out string warningtxt)
        {
            bool success = true;
            errtxt = "";
            warningtxt = "";
            try
            {
                // validate if xsd xml files exist
                if (File.Exists(xsdfile) == false)
                {
                    MessageBox.Show("Problemfile " + xsdfile);
                    return false;
                }

                // Set the validation settings.
                XmlSchemaSet schemaset = new XmlSchemaSet();
                schemaset.Add("", xsdfile);
                schemaset.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);

                XmlDocument doc = new XmlDocument();
                doc.Schemas = schemaset;
                doc.LoadXml(xmlText);
                // force validation handler to be called
                // empty the messages
                err = "";
                errcount = 0;
                warn = "";
                warningcount = 0;
                doc.Validate(new ValidationEventHandler(ValidationCallback));

                // check if any error where made
                if (errcount != 0)
                {
                    errtxt = err;
                    success = false;
                }
                // check if any warnings where made
                if (warningcount != 0)
                {
                    warningtxt = warn;
                    success = false;
                }
                return success;
            }
            catch (System.Exception caught)
            {
                errtxt = "Error 301BPL: XML-Docs not Valid: " + caught.Message;
                return false;
            }
        }

        public static bool IsXMLStringXSDResourceValid(string xmlText, string xsdResourcefile, out string errtxt, out string warningtxt)
        {
            bool success = true;
            errtxt = "";
            warningtxt = "";
            try
            {

                // load XSD res file into a XMLSchema
                XmlSchema x = XmlSchema.Read(Assembly.GetExecutingAssembly().GetManifestResourceStream(xsdResourcefile), null);

                // Set the validation settings.
                XmlSchemaSet schemaset = new XmlSchemaSet();
                schemaset.Add(x);
                schemaset.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Schemas = schemaset;
                doc.LoadXml(xmlText);
                // force validation handler to be called
                // empty the messages
                err = "";
                errcount = 0;
                warn = "";
                warningcount = 0;
                doc.Validate(new ValidationEventHandler(ValidationCallback));

                // check if any error where made
                if (errcount != 0)
                {
                    errtxt = err;
                    success = false;
                }
                // check if any warnings where made
                if (warningcount != 0)
                {
                    warningtxt = warn;
                    success = false;
                }
                return success;
            }
            catch (System.Exception caught)
            {
                errtxt = "Error 301BPL XML-Docs with Resource not Valid: " + caught.Message;
                return false;
            }
        }

        public static string GetSingleNode(XmlDocument xmlDoc, string xpath, bool showError = true)
        {
            try
            {
                string node = xmlDoc.DocumentElement.SelectSingleNode(xpath).InnerText;
                return node;
            }
            catch (System.Exception caught)
            {
                if (showError)
                    MessageBox.Show("Error getting single node. Msg= " + caught.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return "";
        }
        public static bool ExistsSingleNode(XmlDocument xmlDoc, string xpath)
        {
            try
            {

                if (xmlDoc.SelectSingleNode(xpath) == null)
                {
                    return false;
                }
                else
                    return true;
            }
            catch (System.Exception caught)
            {
                MessageBox.Show("Error existing single node. Msg= " + caught.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
    }
}
