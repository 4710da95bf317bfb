using System.Xml;

namespace Provider.Util
{
    /// <summary>
    /// collector xml writer
    /// XML > SECTION > TABLE > ROW > STR
    /// </summary>
    class XmlHelper
    {
        /// <summary>
        /// Stays null until CreateXml succeeds; CloseXml relies on that.
        /// </summary>
        private XmlWriter writer;

        /// <summary>
        /// 파일 생성, root XML 시작
        /// </summary>
        public void CreateXml(string path)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Throws when the folder is missing; writer then stays null.
            writer = XmlWriter.Create(path, settings);
            writer.WriteStartElement("XML");
        }

        /// <summary>
        /// name 속성을 가진 element 시작
        /// </summary>
        private void Open(string element, string name)
        {
            writer.WriteStartElement(element);
            writer.WriteAttributeString("name", name);
        }

        public void CreateSection(string name)
        {
            Open("SECTION", name);
        }

        public void CreateTable(string name)
        {
            Open("TABLE", name);
        }

        /// <summary>
        /// 방금 연 TABLE 의 column 수
        /// </summary>
        public void InsertCols(int count)
        {
            // Must follow CreateTable before any ROW is written, since XmlWriter rejects
            // attributes after element content.
            writer.WriteAttributeString("cols", count.ToString());
        }

        public void CreateRow(string name)
        {
            Open("ROW", name);
        }

        public void InsertSTR(string column, string value)
        {
            Open("STR", column);
            // WriteString escapes characters such as < and &, so values need no escaping by the
            // caller.
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        public void CloseRow()
        {
            // Ends the innermost open element, so Close calls must mirror Create calls in reverse
            // order.
            writer.WriteEndElement();
        }

        public void CloseTable()
        {
            writer.WriteEndElement();
        }

        public void CloseSection()
        {
            writer.WriteEndElement();
        }

        /// <summary>
        /// 파일 닫기 (Close 가 열린 element 를 모두 닫음)
        /// CreateXml 실패로 writer 가 없으면 그냥 반환
        /// </summary>
        public void CloseXml()
        {
            if (null == writer)
            {
                return;
            }
            // Close ends every open element, so a run stopped midway still leaves well-formed XML.
            writer.Close();
        }
    }
}
