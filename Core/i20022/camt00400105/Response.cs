// camt.004.001.05 ReturnAccount: the balance fields the program reads from it by regex.
namespace Core.i20022.camt00400105
{
    public class Response
    {
        public string AccId { get; set; }
        public string Type { get; set; }
        public string Ccy { get; set; }
        public string Amount { get; set; }
        public string Swift { get; set; }
    }
}
