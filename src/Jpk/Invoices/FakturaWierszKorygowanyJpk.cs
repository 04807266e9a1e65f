/*
 * Row type sharing the base row fields, adding no members.
 */
namespace DalraRo.Integracje.Exports.Accounting.Jpk.Invoices
{
    public class FakturaWierszKorygowanyJpk : FakturaWierszJpkBase
    {
    }
}
