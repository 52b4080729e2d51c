/*
 * Handles camt.998 user text messages that arrive as raw XML. It pulls a related reference and a
 * text body out with regular expressions, then looks up the outward transaction that has that
 * reference as its TxId. If that transaction is a tax payment, it builds a confirmation SMS for
 * the sender's account from the transaction data and the challan number in the text. Any other
 * message is stored as an incoming message. XML that is not a user text message raises an
 * exception.
 */
using Core.DAL.EFTModel;
using Core.DAL.Repo;
using Core.Utilities;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RtgsFileProcessor.Process
{
    public class ProcessCamt998
    {
        public static string Process(string xml)
        {
            MessageRepository rp = new MessageRepository { };
            // The three repositories share one DB object.
            OutwardTransRepo or = new OutwardTransRepo { DB = rp.DB };
            AccountRepository ar = new AccountRepository { DB = rp.DB };

            if (xml.Contains("<Tp>UserTextMessage</Tp>"))
            {
                // The reference match runs lazily from "<Rltd>" to the first "Ref>" after it. The
                // Replace calls then remove the tags and line breaks, and Trim removes the outer
                // spaces.
                Regex regRefId = new Regex("<Rltd>(.|\\n|\\r)*?<Ref(.|\\n|\\r)*?Ref>");
                Regex regTxt = new Regex("<Text(.|\\n|\\r)*?Text>");
                string refId = "NotFound";
                string txt = "N/A";
                Match match = regRefId.Match(xml);
                if (match.Success)
                {
                    refId = match.Value.Replace("<Ref>", "").Replace("</Ref>", "").Replace("<Rltd>", "").Replace("\r", "").Replace("\n", "").Trim();
                }
                match = regTxt.Match(xml);
                if (match.Success)
                {
                    txt = match.Value.Replace("<Text>", "").Replace("</Text>", "");
                }
                EdrOut item = or.GetEdrOutByTxId(refId);
                // The category purpose is compared with the TaxPayment code written in decimal and
                // left-padded with zeros to three digits; for example, 5 gives "005".
                if(item!=null && item.CategoryPurpose.Equals(TransactionCodeRtgs.TaxPayment.ToString("D").PadLeft(3, '0')))
                {
                    try
                    {
                        string bin = string.Empty;
                        string challan = string.Empty;
                        try
                        {
                            string[] values = txt.Split(' ');
                            bin = item.InstructionForNextAgent;
                            // The challan is the eighth space-separated word of the text. A
                            // shorter text throws, the empty catch swallows it, and the check
                            // below returns "BIN or Challan Not found".
                            challan = values[7];
                        }
                        catch
                        {
                            
                        }
                        if(string.IsNullOrEmpty(bin) || string.IsNullOrEmpty(challan))
                        {
                            return "BIN or Challan Not found";
                        }
                        // "#.##" drops trailing zeros; for example, 1500.50 prints as "1500.5" and
                        // 1500 prints as "1500". The settlement date is printed as dd/MM/yy.
                        string txtsms = string.Format("Dear Sir/Madam, your VAT payment of {0} {1} has been executed "+
                            "against your VAT BIN No: {2} E-Challan no: {3} E-Challan dt: {4}. Northwind Finance Co.", item.Currency, item.Amount.ToString("#.##"), bin, challan, item.SettlementDate.ToString("dd/MM/yy"));

                        ar.InsertSmsByAcc(item.SenderAccount, txtsms);
                        if (ar.IsError)
                        {
                            return "SMS Insertion Failed:"+ ar.Message;
                        }
                        return "SMS Inserted";
                    }
                    catch (Exception ex)
                    {
                        return "Error 31: " + ex.FullMessage();
                    }
                }
                else
                {
                    // Here the first four characters of the reference are passed as the first
                    // argument, and the message is stored with the current time.
                    rp.InsertMessage(refId.Substring(0, 4), txt, refId, true, DateTime.Now);
                    if (rp.IsError)
                    {
                        throw new Exception(rp.Message);
                    }
                    return "Incoming Message Inserted";
                }                
            }
            else
            {
                throw new Exception("Not Yet Done");
            }
        }
    }
}
