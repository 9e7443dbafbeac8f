/*
 * Static checks for input fields: parsing a date, the CPF and CNPJ check digits and a vehicle
 * plate pattern, plus the current date as text. Each method stands alone, keeps no state and,
 * except getDataAtual, returns true or false.
 */
using System.Text.RegularExpressions;

namespace BraroLio
{
    public class Validacoes
    {
        /// <summary>
        /// Valida a Data
        /// </summary>
        /// <param name="sData">Data em formato string AAAA-MM-DD</param>
        /// <returns>True or false</returns>
        public static bool validaData(string sData)
        {
            try
            {
                // Accepts any text DateTime.Parse understands under the current culture, not only
                // the AAAA-MM-DD form; a null or unparseable string lands in the catch and gives
                // false.
                System.DateTime.Parse(sData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Funcao que retorna a data atual formatado em string
        /// </summary>
        public static string getDataAtual()
        {
            // Month and day are not zero-padded, so a single-digit month or day comes out as a
            // single digit.
            return System.DateTime.Today.Year.ToString() + "-" + System.DateTime.Today.Month.ToString() + "-" + System.DateTime.Today.Day.ToString();
        }

        /// <summary>
        /// Método : validaCPF
        /// Valida o CPF
        /// </summary>
        public static bool ValidaCPF(string vrCPF)
        {
            // Only dots and dashes are stripped; any other non-digit left in an 11-character
            // string makes int.Parse throw, and so does a null argument, because nothing here
            // catches.
            string valor = vrCPF.Replace(".", "");
            valor = valor.Replace("-", "");

            if (valor.Length != 11)
                return false;

            bool igual = true;
            for (int i = 1; i < 11 && igual; i++)
                if (valor[i] != valor[0])
                    igual = false;

            // A string of one repeated digit passes the check-digit formula, so it is rejected
            // before the arithmetic, along with one fixed sequence.
            if (igual || valor == "12345678909")
                return false;

            int[] numeros = new int[11];

            for (int i = 0; i < 11; i++)
                numeros[i] = int.Parse(
                  valor[i].ToString());

            int soma = 0;
            for (int i = 0; i < 9; i++)
                soma += (10 - i) * numeros[i];

            // For 11144477735 the first nine digits, weighted 10 down to 2, sum to 162; 162 % 11 =
            // 8, so the tenth digit must be 11 - 8 = 3, while a remainder of 0 or 1 requires 0.
            int resultado = soma % 11;

            if (resultado == 1 || resultado == 0)
            {
                if (numeros[9] != 0)
                    return false;
            }
            else if (numeros[9] != 11 - resultado)
                return false;

            soma = 0;
            for (int i = 0; i < 10; i++)
                soma += (11 - i) * numeros[i];

            // The second pass weights all ten digits 11 down to 2; in the same example the sum is
            // 204, 204 % 11 = 6, so the last digit must be 5.
            resultado = soma % 11;

            if (resultado == 1 || resultado == 0)
            {
                if (numeros[10] != 0)
                    return false;
            }
            else
                if (numeros[10] != 11 - resultado)
                return false;

            return true;
        }

        /// <summary>
        /// Método : validaCNPJ
        /// Valida o CNPJ
        /// </summary>
        public static bool ValidaCNPJ(string vrCNPJ)
        {
            string CNPJ = vrCNPJ.Replace(".", "");
            CNPJ = CNPJ.Replace("/", "");
            CNPJ = CNPJ.Replace("-", "");

            int[] digitos, soma, resultado;
            int nrDig;
            string ftmt = "6543298765432";
            digitos = new int[14];
            soma = new int[2];
            soma[0] = 0;
            soma[1] = 0;
            resultado = new int[2];
            resultado[0] = 0;
            resultado[1] = 0;
            bool[] CNPJOk = new bool[2];
            CNPJOk[0] = false;
            CNPJOk[1] = false;


            try
            {
                for (nrDig = 0; nrDig < 14; nrDig++)
                {
                    // A string shorter than 14 characters or a non-digit makes Substring or
                    // int.Parse throw, and the catch returns false; characters after the
                    // fourteenth are never read.
                    digitos[nrDig] = int.Parse(CNPJ.Substring(nrDig, 1));
                    if (nrDig <= 11)
                        soma[0] += (digitos[nrDig] * int.Parse(ftmt.Substring(nrDig + 1, 1)));
                    if (nrDig <= 12)
                        soma[1] += (digitos[nrDig] * int.Parse(ftmt.Substring(nrDig, 1)));
                }

                for (nrDig = 0; nrDig < 2; nrDig++)
                {
                    resultado[nrDig] = (soma[nrDig] % 11);
                    if ((resultado[nrDig] == 0) || (resultado[nrDig] == 1))
                        CNPJOk[nrDig] = (digitos[12 + nrDig] == 0);
                    else
                        CNPJOk[nrDig] = (digitos[12 + nrDig] == (11 - resultado[nrDig]));

                }
                return (CNPJOk[0] && CNPJOk[1]);
            }
            catch
            {
                return false;
            }

        }

        public static bool ValidaPlacaVeiculo(string value)
        {
            // The whole string must be exactly three ASCII letters followed by four digits; a null
            // value makes IsMatch throw.
            Regex regex = new Regex(@"^[a-zA-Z]{3}\d{4}$");
            if (regex.IsMatch(value))
            {
                return true;
            }
            else
                return false;
        }

    }
}
