/*
 * Builds one camt.060.001.03 account reporting request as an XML string. GenerateXml creates a
 * DataPDU element and hangs the AppHdr and the Document under its Body through the Add helper.
 * When a certificate is passed, it then computes a signature and appends it as the last child of
 * DataPDU. Add creates each element in the namespace it is given and returns that element, so
 * nested paths are built by chaining calls.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using Core.DAL.Entities;

namespace Core.Builder
{
    public static class XmlBuilderCamt060
    {
        /// <summary>
        /// The envelope, head and document namespaces are passed to every Add call explicitly,
        /// because a child does not take its parent's namespace; each element of AppHdr gets HeadNs
        /// and each element of Document gets DocNs.
        /// </summary>
        private const string EnvelopeNs = "urn:cma:stp:xsd:stp.1.0";
        private const string HeadNs = "urn:iso:std:iso:20022:tech:xsd:head.001.001.01";
        private const string DocNs = "urn:iso:std:iso:20022:tech:xsd:camt.060.001.03";

        /// <summary>
        /// A camt.060.001.03 request for the camt.052 report of the account accNumber in ccy, sent
        /// from own to bb: the AppHdr and the Document in a DataPDU Body. With a certificate the
        /// whole DataPDU is signed (enveloped XML signature); without one it is not signed.
        /// </summary>
        public static string GenerateXml(string instrId, string ccy, string accNumber, BankDetail bb, BankDetail own, X509Certificate2 cert)
        {
            // One timestamp serves both CreDt and CreDtTm, so the header and the group header
            // agree; it is UTC with milliseconds and a literal Z, giving a time part such as
            // T09:05:03.120Z.
            var now = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
            var xml = new XmlDocument { PreserveWhitespace = false };
            var root = (XmlElement)xml.AppendChild(xml.CreateElement("DataPDU", EnvelopeNs));
            var body = Add(root, "Body", null, EnvelopeNs);

            var hdr = Add(body, "AppHdr", null, HeadNs);
            Add(Add(Add(Add(hdr, "Fr", null, HeadNs), "FIId", null, HeadNs), "FinInstnId", null, HeadNs), "BICFI", own.SwiftCode, HeadNs);
            Add(Add(Add(Add(hdr, "To", null, HeadNs), "FIId", null, HeadNs), "FinInstnId", null, HeadNs), "BICFI", bb.SwiftCode, HeadNs);
            // instrId is reused as the header's BizMsgIdr, the group MsgId and the request Id.
            Add(hdr, "BizMsgIdr", instrId, HeadNs);
            Add(hdr, "MsgDefIdr", "camt.060.001.03", HeadNs);
            Add(hdr, "CreDt", now, HeadNs);

            var req = Add(Add(body, "Document", null, DocNs), "AcctRptgReq", null, DocNs);
            var grpHdr = Add(req, "GrpHdr", null, DocNs);
            Add(grpHdr, "MsgId", instrId, DocNs);
            Add(grpHdr, "CreDtTm", now, DocNs);
            var rptgReq = Add(req, "RptgReq", null, DocNs);
            Add(rptgReq, "Id", instrId, DocNs);
            Add(rptgReq, "ReqdMsgNmId", "camt.052.001.04", DocNs);
            var acct = Add(rptgReq, "Acct", null, DocNs);
            // The account is identified only by its plain number under Othr/Id.
            Add(Add(Add(acct, "Id", null, DocNs), "Othr", null, DocNs), "Id", accNumber, DocNs);
            Add(acct, "Ccy", ccy, DocNs);
            Add(Add(Add(Add(rptgReq, "AcctOwnr", null, DocNs), "Agt", null, DocNs), "FinInstnId", null, DocNs), "BICFI", own.SwiftCode, DocNs);

            if (cert != null)
            {
                var key = cert.GetRSAPrivateKey();
                // A certificate loaded without its private key, or one whose key is not RSA,
                // reaches this point and stops the build with an exception.
                if (key == null)
                    throw new InvalidOperationException("Certificate " + cert.Subject + " has no RSA private key");
                var signed = new SignedXml(xml) { SigningKey = key };
                signed.SignedInfo.CanonicalizationMethod = SignedXml.XmlDsigExcC14NTransformUrl;
                signed.SignedInfo.SignatureMethod = SignedXml.XmlDsigRSASHA256Url;
                // An empty URI references the whole document, and the enveloped transform leaves
                // the Signature element out of the digest, so appending the signature to DataPDU
                // afterwards keeps the digest valid.
                var reference = new Reference("") { DigestMethod = SignedXml.XmlDsigSHA256Url };
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigExcC14NTransform());
                signed.AddReference(reference);
                var keyInfo = new KeyInfo();
                keyInfo.AddClause(new KeyInfoX509Data(cert));
                signed.KeyInfo = keyInfo;
                signed.ComputeSignature();
                // The element from GetXml belongs to another document, so it must be imported into
                // this one before it can be appended.
                root.AppendChild(xml.ImportNode(signed.GetXml(), true));
            }

            // The document holds no declaration node, so OuterXml has none and the UTF-8
            // declaration is prepended as text.
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + Environment.NewLine + xml.OuterXml;
        }

        /// <summary>
        /// A null text leaves the element empty, as for containers such as Fr or Acct; any other
        /// value, an empty string included, is set as its InnerText.
        /// </summary>
        private static XmlElement Add(XmlElement parent, string name, string text, string ns)
        {
            var element = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name, ns));
            if (text != null)
                element.InnerText = text;
            return element;
        }
    }
}
