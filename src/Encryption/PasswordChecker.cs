using System;
using System.Text.RegularExpressions;
using System.Web.Security;

namespace Rentano.Utils.Encryption {
    /// <summary>
    /// Every property reflects the last password passed to Check and reads zero before the first
    /// call. One instance cannot hold results for two passwords at once.
    /// </summary>
    public class PasswordChecker {
        private int passwordLength; // długość hasła

        public int PasswordLength { get { return passwordLength; } } // długość hasła

        private int lowerCaseCount; // liczba małych liter
        public int LowerCaseCount { get { return lowerCaseCount; } }

        private int upperCaseCount; // liczba wielkich liter
        public int UpperCaseCount { get { return upperCaseCount; } }

        private int specialCount; // liczba znaków specjalnych
        public int SpecialCount { get { return specialCount; } }

        private int digitCount; // liczba cyfr
        public int DigitCount { get { return digitCount; } }

        public int EntropyInBits { get { return (int)Math.Floor(entropy); } } // liczba bitów entropii

        private PasswordStrength _strength;
        public PasswordStrength Strength { get { return _strength; } } // poziom bezpieczeństwa

        public bool IsAcceptable(int minLower, int minUpper, int minDigit, int minSpecial, int minLength) {
            // All minimums are inclusive; the length test is the same as PasswordLength >=
            // minLength.
            return (minLower <= LowerCaseCount && minUpper <= UpperCaseCount && minDigit <= DigitCount && minSpecial <= SpecialCount) && !(minLength>PasswordLength);
        }

        public bool IsAcceptable(string password, int minLower, int minUpper, int minDigit, int minSpecial, int minLength) {
            Check(password);
            return IsAcceptable(minLower, minUpper, minDigit, minSpecial, minLength);
        }

        /// <summary>
        /// Zwraca liczbę dni potrzebnych do znalezienia hasła przy odgadywaniu brutalną siłą z prędkością 800'000 prób/sekundę
        /// </summary>
        public int DaysToGuess { get { return daysToGuess >= 0 ? daysToGuess : int.MaxValue; } }

        /// <summary>
        /// n is the number of passwords with the same class counts: the choices per class times the
        /// ways to arrange the classes. For example, "aB1" gives 26*26*10 * 3! = 40560, which is 0
        /// days.
        /// </summary>
        private int CalcDaysToGuess() {
            double n = 1.0d;
            if (LowerCaseCount != 0) n *= Math.Pow(26, LowerCaseCount);
            if (UpperCaseCount != 0) n *= Math.Pow(26, UpperCaseCount);
            if (DigitCount != 0) n *= Math.Pow(10, DigitCount);
            if (SpecialCount != 0) n *= Math.Pow(32, SpecialCount);
            n *= fact(passwordLength) / fact(LowerCaseCount) / fact(UpperCaseCount) / fact(DigitCount) / fact(SpecialCount);

            // 800 000 prób na sekundę, 86 400 sekund na dobę
            return (int)Math.Floor(n / 6.912e10);
        }

        /// <summary>
        /// d must be a whole number of at least 0; any other value never reaches the base case.
        /// </summary>
        private static double fact(double d) {
            if (d == 0) return 1.0d;
            else return d * fact(d - 1);
        }

        /// <summary>
        /// Sprawdza wartości podanego hasła, po sprawdzeniu można uzyskać informacje o liczbie liter, cyfr, policz, długości hasła etc.
        /// </summary>
        /// <param name="password">sprawdzane hasło</param>
        public void Check(string password) {
            // The order matters. CheckChars sets the counts read by both calculations, and the
            // entropy must be stored before CalcStrength reads EntropyInBits. A null password
            // throws here.
            this.passwordLength = password.Length;
            CheckChars(password);
            entropy = CalcEntropy(password);
            daysToGuess = CalcDaysToGuess();
            _strength = CalcStrength();
        }

        private PasswordStrength CalcStrength() {
            // Thresholds apply to the floored entropy, so 19.9 bits counts as 19 and gives
            // VeryWeak.
            if (EntropyInBits < 20) return PasswordStrength.VeryWeak;
            if (EntropyInBits < 36) return PasswordStrength.Weak;
            if (EntropyInBits < 60) return PasswordStrength.Moderate;
            if (EntropyInBits < 128) return PasswordStrength.Strong;
            return PasswordStrength.VeryStrong;
        }

        /// <summary>
        /// Iterates over string characters and classifies them into main groups (upper, lower, digits etc)
        /// </summary>
        /// <param name="password"></param>
        private void CheckChars(string password) {
            char[] chars = password.ToCharArray();
            lowerCaseCount = 0;
            upperCaseCount = 0;
            digitCount = 0;
            specialCount = 0;

            for (int i = 0; i < chars.Length; i++) {
                // Only A–Z letters pass this test. Others, such as 'ą', fall through to the digit
                // or special branch, and Char.IsDigit also accepts non-ASCII decimal digits.
                if (Regex.IsMatch(chars[i].ToString().ToUpper(), "[A-Z]")) {
                    if (Char.IsLower(chars[i])) lowerCaseCount++;
                    else if (Char.IsUpper(chars[i])) upperCaseCount++;
                } else if (Char.IsDigit(chars[i])) {
                    digitCount++;
                } else  {
                    specialCount++;
                }
            }
        }

        double entropy;
        int daysToGuess;

        private double CalcEntropy(string password) {
            // An empty password returns early because N would be 0, and the log of 0 is not
            // finite.
            if (String.IsNullOrEmpty(password)) return 0;
            // possible characters
            int N = 0;
            if (lowerCaseCount > 0) N += 26;
            if (upperCaseCount > 0) N += 26;
            // Special characters count as 33 symbols here, while CalcDaysToGuess uses 32 per
            // special character. For example, "aB1" gives N = 62 and 3 * log2(62) ≈ 17.86, which
            // is 17 bits.
            if (specialCount > 0) N += 33;
            if (digitCount > 0) N += 10;

            // minentropy in bits
            return password.Length * Math.Log(N, 2);
        }
    }

    public static class PasswordGenerator {
        /// <summary>
        /// Generuje bezpieczne hasło o zadanej liczbie znaków, hasło używa znaków specjalnych,
        /// znaków w wersji małej wielkiej oraz cyfr
        /// </summary>
        public static string Generate(int passwordLength) {
            // Hasło musi zmieścić małą i wielką literę, cyfrę oraz znak specjalny.
            if (passwordLength < 4) {
                throw new ArgumentOutOfRangeException("passwordLength");
            }
            PasswordChecker checker = new PasswordChecker();
            string rawPassword;
            // Generation repeats until the password has at least one lowercase letter, uppercase
            // letter, digit and special character.
            do {
                rawPassword = System.Web.Security.Membership.GeneratePassword(passwordLength, 1);
                // '#' replaces '<' one for one, so the length and the special count stay the same.
                rawPassword = rawPassword.Replace('<', '#');
            }
            while (!checker.IsAcceptable(rawPassword, 1, 1, 1, 1, passwordLength));
            return rawPassword;
        }
    }
}
