namespace Core.DAL.Entities
{
    /// <summary>
    /// A bank's SWIFT code and the routing number of its default branch.
    /// </summary>
    public class BankDetail
    {
        public string SwiftCode { get; set; }
        public string RoutingNo { get; set; }
    }
}
