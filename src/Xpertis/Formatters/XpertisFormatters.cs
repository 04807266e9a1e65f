/*
 * Shared text helpers that render dates, amounts, contractor codes and document numbers in the
 * fixed forms the export lines use. Every number and date format uses the invariant culture, so
 * output does not depend on the machine's locale. The document-number parsers split on slashes and
 * spaces, zero-pad the numeric part, and wrap any parsing failure in an exception that carries the
 * input.
 */
using System;
using System.Globalization;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Models;
using DalraRo.Integracje.Exports.Accounting.Xpertis.Exceptions;

namespace DalraRo.Integracje.Exports.Accounting.Xpertis.Formatters
{
    public static class XpertisFormatters
    {
        public static string Format(this DateTime date)
        {
            // Example: 5 March 2013 gives 2013/03/05.
            return date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
        }

        public static string Format(this decimal amount)
        {
            // Always two decimals and a dot with no thousands separator, e.g. 1234.5 gives
            // 1234.50.
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static string FormatExchangeRate(this decimal amount)
        {
            return amount.ToString("0.0000", CultureInfo.InvariantCulture);
        }

        public static string FormatContractorFiks(this string kontrahentFiks)
        {
            // Null counts as empty, giving 00000; 123 gives 00123, and longer codes are left
            // whole.
            return (kontrahentFiks ?? "").PadLeft(5, '0');
        }

        public static string FormatPurchaseInvoiceNumber(this string purchaseInvoiceNumber)
        {
            // Keeps at most the first 20 characters; null gives an empty string.
            return purchaseInvoiceNumber?.Substring(0, Math.Min(20, purchaseInvoiceNumber.Length)) ?? string.Empty;
        }

        public static string FormatDocumentNumber(string num)
        {
            try
            {
                // Expects a prefix, a space, a number, then slash-separated parts: FA 12/03/2013
                // gives FA 000012/03/2013. A third part of 2012 becomes 12 with a five-digit
                // number, FKZ always uses five digits, a fourth part is appended and later parts
                // are dropped.
                var post = num.Split('/');
                var postepod = post[0].Split(' ');

                var numerdok = "";
                var maxIntSize = "000000";
                if (post[2] == "2012")
                {
                    post[2] = "12";
                    maxIntSize = "00000";
                }

                numerdok = string.Format("{0} {1:" + maxIntSize + "}", postepod[0], int.Parse(postepod[1])) + "/" + post[1] + "/" + post[2];

                if (postepod[0] == "FKZ")
                {
                    numerdok = $"{postepod[0]} {int.Parse(postepod[1]):00000}" + "/" + post[1] + "/" + post[2];
                }
                if (post.Length == 4)
                {
                    numerdok += "/" + post[3];
                }
                return numerdok;
            }
            catch (Exception e)
            {
                throw new FailedToFormatDocumentNumberForXpertisException(num, e);
            }
        }

        public static string ReplacePolishCharacters(this string input)
        {
            // Swaps three specific lower-case letters for substitute characters; all other
            // characters pass through unchanged.
            input = input.Replace("ł", Convert.ToChar(136).ToString()); //, ł	136
            input = input.Replace("ó", "\u02D8"); //„, ó	162
            input = input.Replace("ą", "\u0104"); //•, Ą	165

            return input;
        }

        public static string FormatCashRegistryReportNumber(string num)
        {
            try
            {
                var post = num.Split('/');
                // 7/2013 gives RK 00007/2013; /F anywhere in the input, as in 7/2013/F, appends
                // /F, and other parts after the second are dropped.
                var numerdok = "RK " + $"{int.Parse(post[0]):00000}" + '/' + post[1];
                if (num.IndexOf("/F") != -1)
                    numerdok += "/F";
                return numerdok;
            }
            catch (Exception e)
            {
                throw new FailedToFormatDocumentNumberForXpertisException(num, e);
            }
        }
        public static string FormatCashRegistryDocumentNumber(string num)
        {
            try
            {
                var post = num.Split('/');
                var postepod = post[0].Split(' ');

                // KP 5/2013 gives KP 000005/2013; a third part is appended and any beyond it is
                // dropped.
                var numerdok = $"{postepod[0]} {int.Parse(postepod[1]):000000}" + "/" + post[1];

                if (post.Length == 3)
                {
                    numerdok += "/" + post[2];
                }
                return numerdok;
            }
            catch (Exception e)
            {
                throw new FailedToFormatDocumentNumberForXpertisException(num, e);
            }
        }

        public static string Trim(this string text, int maxLength)
        {
            // Null or empty gives empty; longer text is cut to maxLength characters.
            return !string.IsNullOrEmpty(text) ? text.Substring(0, Math.Min(text.Length, maxLength)) : string.Empty;
        }

        public static string FormatReceiptNumber(this IReceiptNumberParameters receipt)
        {
            // Example: issue date 2013-03-05 and branch 4 give 2013/03/05/4, so a receipt and an
            // entry with the same date and branch get the same number.
            return $"{receipt.IssueDate.Format()}/{receipt.BranchId}";
        }
    }
}
