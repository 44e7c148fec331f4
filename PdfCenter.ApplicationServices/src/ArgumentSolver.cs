/*
 * Turns a command-line argument array into an Arguments dictionary of key/value strings and also
 * keeps the raw text joined with spaces. Each call to Solve replaces both stored results.
 */
using System.Linq;

namespace PdfCenter.ApplicationServices
{
    /// <summary>
    /// Takes care of handling the command line arguments
    /// </summary>
    public class ArgumentSolver
    {
        private string _rawArguments = string.Empty;
        private Arguments _arguments;
        public Arguments Arguments => _arguments;
        public string RawArguments => _rawArguments;

        public Arguments Solve(string[] args)
        {
            _rawArguments = string.Join(" ", args);
            _arguments = new Arguments();
            for(var index =0;index < args.Length; index++)
            {
                var arg = args[index];
                // Leading dashes and then leading slashes are stripped, so --cid=5, -cid=5 and
                // /cid=5 all give the key cid.
                arg = arg.Trim().TrimStart('-').TrimStart('/');
                string key;
                string value;
                if (arg.Contains('='))
                {
                    // Splits at the first '=' only, so a=b=c gives key a and value b=c;
                    // surrounding double quotes are then removed from the value.
                    var argPair = arg.Split(new[] { '=' }, 2);
                    key = argPair[0];
                    value = argPair[1];
                    value = value.TrimStart('\"').TrimEnd('\"');
                }
                else
                {
                    key = arg;
                    // A bare flag such as -verbose is stored as the string true, which
                    // Arguments.GetBoolean reads as true.
                    value = "true";
                }
                // Dictionary.Add throws ArgumentException when the same key appears twice, as with
                // -a -a.
                _arguments.Add(key, value);
                
            }
            return _arguments;
        }
    }
}
