/*
 * Reads one account balance from a camt.004 message and saves it to the account store with the
 * current time. The XML is flattened to one line, and fixed-tag regular expressions pull out the
 * account id, account type, currency, amount and BIC. Each value is set only when its tag is
 * found. The amount is converted to a decimal and passed with the id and type to UpdateBalance.
 * The repository's message text is returned.
 */
using Core.i20022.camt00400105;
using Core.DAL.Repo;
using System;
using System.Text.RegularExpressions;

namespace RtgsFileProcessor.Process
{
    public class ProcessCamt004
    {
        public static string Process(string xml)
        {
            // Every line break, tab and space is removed, so the tag patterns below can match, but
            // spaces inside values are removed as well.
            xml = xml.Replace("\r\n", "").Replace("\n", "").Replace("\t", "").Replace(" ", "");
            AccountRepository ar = new AccountRepository();
            // Each pattern is lazy and takes only the first match; for example, "<Ccy>USD</Ccy>"
            // yields "USD" once both tags are stripped.
            Regex regAcc = new Regex("<AcctId><Othr><Id>(.|\\r\\n)*?</Id>");
            Regex regTp = new Regex("<Acct><Tp><Cd>(.|\\r\\n)*?</Cd>");
            Regex regCcy = new Regex("<Ccy>(.|\\r\\n)*?</Ccy>");
            Regex regAmt = new Regex("<AmtWthtCcy>(.|\\r\\n)*?</AmtWthtCcy>");
            Regex regSwift = new Regex("<AnyBIC>(.|\\r\\n)*?</AnyBIC>");

            Response bal = new Response();
            Match match = regAcc.Match(xml);
            if (match.Success)
            {
                bal.AccId = match.Value.Replace("<AcctId><Othr><Id>", "").Replace("</Id>", "") ;
            }

            match = regTp.Match(xml);
            if (match.Success)
            {
                bal.Type = match.Value.Replace("<Acct><Tp><Cd>", "").Replace("</Cd>", "");
            }

            match = regCcy.Match(xml);
            if (match.Success)
            {
                bal.Ccy = match.Value.Replace("<Ccy>", "").Replace("</Ccy>", "");
            }

            match = regAmt.Match(xml);
            if (match.Success)
            {
                bal.Amount = match.Value.Replace("<AmtWthtCcy>", "").Replace("</AmtWthtCcy>", "");
            }

            match = regSwift.Match(xml);
            if (match.Success)
            {
                bal.Swift = match.Value.Replace("<AnyBIC>", "").Replace("</AnyBIC>", "");
            }
            // Currency and BIC are read but not passed to the update; the result comes only from
            // the repository's Message.
            ar.UpdateBalance(bal.AccId, Convert.ToDecimal( bal.Amount), bal.Type, DateTime.Now);
            return ar.Message;
        }
    }
}
