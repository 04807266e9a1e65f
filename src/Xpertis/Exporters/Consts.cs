/*
 * Holds fixed text for the export lines: three-character receipt description prefixes, each ending
 * in a space, and the payment-method labels the invoice and receipt models pick from.
 */
namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Exporters
{
    public class Consts
    {
        public const string ReceiptCashPayment = "GO ";
        public const string ReceiptCardPayment = "PO ";
        public const string ReceiptCorrection = "GS ";

        public static class PaymentMethods
        {
            public static string Cash = "Płatne gotówką";
            public static string Card = "POLCARD";
            public static string WireTransfer = "Płatne przelewe";
        }
    }
}
