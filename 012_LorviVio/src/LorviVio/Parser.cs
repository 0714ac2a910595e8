/*
 * Expands template strings that contain backslash escapes into one or more text pieces, appended
 * to a TextElements list. Parse repeatedly passes the rest of the string to ParseIt, which adds
 * literal text to the pending piece t and hands what follows each backslash to ParseEscape.
 * Escapes insert V1, V2, their percentage, a named value from GraphData, or the result of a small
 * formula, and \n starts a new piece. Formulas go through TokenParse, a left-to-right state
 * machine without operator precedence, which takes its tokens from Lexer and handles parentheses
 * by recursion.
 */
namespace LorviVio {
    using GenericHelpers;

    public class Parser {
        private GraphData data;
        private TextElements sa;

        /// <summary>
        /// Values for the \1, \2 and \% escapes. They persist across Parse calls until Reset zeroes
        /// them.
        /// </summary>
        private int v1, v2;

        /// <summary>
        /// Pending piece, shared by ParseIt and ParseEscape across calls within one Parse.
        /// </summary>
        private string t;

        public Parser(GraphData nvps, TextElements textOutputArray) {
            this.data = nvps;
            this.sa = textOutputArray;
            this.Reset();
        }

        public void Reset() {
            this.v1 = this.v2 = 0;
            this.sa.Clear();
        }

        public void Parse(string s) {
            

            this.sa.Clear();

            this.t = "";

            // An empty input still runs once, so it yields one empty piece.
            do {
                s = ParseIt(s);

            } while (s.Length > 0);

            // Catches a piece left after an escape that ends the string. Example: "a\1" with V1 =
            // 0 adds "a0" here.
            if (t.Length > 0) {
                this.sa.Add(this.t);
            }

        }

        private string ParseIt(string s) {

            int i = s.IndexOf('\\');

            // With no backslash left, the rest of the string is joined to the pending text and
            // flushed as a piece.
            if (i < 0) {

                this.t += s;
                this.sa.Add(t);
                this.t = "";

                return "";
            }

            this.t += s.Substring(0, i);

            return this.ParseEscape(s.Substring(i + 1));
        }

        private string ParseEscape(string s) {

            // A trailing lone backslash flushes the pending text.
            if (s.Length == 0) {
                this.sa.Add(t);
                this.t = "";
                return "";
            }

            // Number of characters this escape consumes; the remainder is returned for further
            // parsing.
            int next = 1;

            switch (s[0]) {
                case '1':
                    this.t += this.v1.ToString();
                    break;
                case '2':
                    this.t += this.v2.ToString();
                    break;
                case '%':
                    // Value is the percentage
                    float val = v2 != 0 ? (float)v1 * 100 / v2 : 0;

                    if (s.Length > 1 && s[1] >= '0' && s[1] <= '9') {
                        this.t += this.VarFormat(val, s[1] - '0');
                        next = 2;
                    } else {
                        this.t += this.VarFormat(val, 0);
                    }
                    break;
                case '^':
                    // Value is text
                    int p = s.IndexOf(';');
                    // "\^name;" inserts data[name].Value. With an empty name or no semicolon, only
                    // the caret is consumed and the rest stays literal text.
                    if (p > 1) {
                        string name = s.Substring(1, p-1);
                        this.t += this.data[name].Value;

                        next = p + 1;
                    }
                    break;
                case 'f':
                    // Mathed formatted value;
                    // an optional digit between 0 and 9 gives the precision.
                    int prec = 0;
                    if (s.Length > 1 && s[1] >= '0' && s[1] <= '9') {
                        prec = s[1] - '0';
                        ++next;
                    }

                    int p2 = s.IndexOf(';');
                    if (p2 > 1) {
                        string formula = s.Substring(next, p2-next);
                        
                        this.t += this.VarFormat(this.DoMath(formula), prec);

                        next = p2 + 1;
                    }
                    break;
                case 'n':
                    // End the current string and start a new one.
                    this.sa.Add(this.t);
                    this.t = "";
                    break;
                case '\\':
                    // Literal backslash.
                    this.t += "\\";
                    break;
                default:
                     // An unknown escape consumes nothing, so the backslash is dropped and the
                     // character stays as text: "\q" becomes "q".
                     next = 0;
                   break;
            }

            return s.Substring(next);
        }

        private enum Op {
            /// <summary>
            /// Lod is TokenParse's starting operator, so the first value loads into the result.
            /// </summary>
            Lod = 0,    // x := y                       all previous operations are ignored
            Add,        // x := x + y
            Sub,        // x := x - y
            Mul,        // x := x * y
            Div,        // x := x / y
            Pct,        // x := x * 100 / y             x becomes the percent of x to y
            Beg,        // Open Paren (
            End,        // Close Paren  )
            Val,        // value found
            Err,        // Error
            Dun,        // Done
        }

        /// <summary>
        /// WantOpOrClose is used only inside parentheses.
        /// </summary>
        private enum State {
            WantVal = 0,
            WantOp = 1,
            WantOpOrClose = 2,
        }

        /// <summary>
        /// Precision 0 formats with "0", so 37.46 becomes "37"; precision 2 uses "0.00" and gives
        /// "37.46".
        /// </summary>
        private string VarFormat(float val, int precision) {

            string fmt;
            if (precision == 0) {
                fmt = "0";
            } else {
                string p = new string('0', precision);
                fmt = "0." + p;
            }

            return val.ToString(fmt ); 
        }

        private float DoMath(string s) {
            int i = 0;
            float v;
            Op op;

            TokenParse(s, ref i, out v, out op, false);

            // Any parse error yields the fixed value below instead of a partial result.
            if (op != Op.Dun) {
                v = -53045;                 // "Err"
            }

            return v;
        }

        /// <summary>
        /// Alternates between wanting a value and wanting an operator. Each value is applied to res
        /// with the operator before it, strictly left to right, so "2+4*3" gives 18. The paren flag
        /// marks a nested call started by '('.
        /// </summary>
        private void TokenParse(string s, ref int index, out float x, out Op terminalop, bool paren) {

            State state = State.WantVal;
            State nextState = paren ? State.WantOpOrClose : State.WantOp;
            float y = 0;
            float res = 0;
            Op lastOp = Op.Lod;

            do {
                
                Op op = this.Lexer(s, ref index, out y);

                if (state == State.WantVal) {

                    if (op == Op.Beg) {
                        // The group is evaluated by a recursive call that shares index. A group
                        // that ends cleanly counts as a single value.
                        TokenParse(s, ref index, out y, out op, true);
                        if (op == Op.Dun) op = Op.Val;
                    }

                    if (op != Op.Val) {
                        lastOp = Op.Err;
                        continue;
                    }

                    // lastOp is the operator still waiting for this value as its right operand.
                    switch (lastOp) {
                        case Op.Lod:
                            res = y;
                            break;
                        case Op.Add:
                            res += y;
                            break;
                        case Op.Sub:
                            res -= y;
                            break;
                        case Op.Mul:
                            res *= y;
                            break;
                        case Op.Div:
                            // A zero divisor is replaced by 1, so 7/0 gives 7.
                            res /= (( y == 0 ) ? 1 : y);
                            break;
                        case Op.Pct:
                            // Example: 3 % 8 gives 37.5.
                            res = res * 100 / (y == 0 ? 1 : y);
                            break;
                        case Op.Dun:
                        default:
                            op = Op.Err;
                            break;
                    }

                    state = nextState;
                    lastOp = op;

                    continue;
                }

                if (state != State.WantOpOrClose && lastOp == Op.End) {
                    lastOp = Op.Err;
                    continue;
                }

                // After a value, only an operator, the end of input or ')' is accepted; ')' ends
                // this level. Anything else, such as a second value, is an error.
                switch (op) {
                    case Op.Add:
                    case Op.Sub:
                    case Op.Mul:
                    case Op.Div:
                    case Op.Pct:
                    case Op.Dun:
                        lastOp = op;
                        break;
                    case Op.End:
                        lastOp = Op.Dun;
                        break;
                    default:
                        lastOp = Op.Err;
                        break;
                }

                state = State.WantVal;

            } while (lastOp != Op.Dun && lastOp != Op.Err);

            x = res;
            terminalop = lastOp;
        }

        /// <summary>
        /// Returns the next token starting at index and advances index past it. A number or a
        /// variable value goes out through val.
        /// </summary>
        private Op Lexer(string s, ref int index, out float val) {
            val = 0;

            if (index >= s.Length) {
                return Op.Dun;
            }

            bool skipWS = true;

            do {
                switch (s[index++]) {
                    case '+':
                        return Op.Add;
                    case '-':
                        return Op.Sub;
                    case '*':
                        return Op.Mul;
                    case '/':
                        return Op.Div;
                    case '%':
                        return Op.Pct;
                    case '(':
                        return Op.Beg;
                    case ')':
                        return Op.End;
                }

                // Only separator characters, such as spaces, are skipped.
                if (!char.IsSeparator(s[index - 1])) {
                    --index;
                    skipWS = false;
                } else if (index >= s.Length) {
                    return Op.Dun;
                }
            } while (skipWS);

            bool neg = false;

            if (char.IsLetter(s[index]) || s[index] == '_') {

                // Get the value of a named variable.

                int start = index++;

                while (index < s.Length && 
                    (char.IsLetterOrDigit(s[index]) || s[index] == '_')) index++;

                string symbol = s.Substring(start, index - start);

                string svar = this.data[symbol].Value;
                if (svar == "") svar = "0";

                val = (float) System.Convert.ToDouble(svar);
                return Op.Val;
            }

            if (s[index] == '-') {
                neg = true;
                ++index;
                if (index >= s.Length) {
                    return Op.Err;
                }
            }

            if (char.IsDigit(s[index])) {

                int start = index++;
                bool dotFound = false;

                // Digits with at most one dot are accepted, so "1.2.3" returns Err.
                while (index < s.Length && (char.IsDigit(s[index]) || s[index] == '.')) {

                    if (s[index] == '.') {
                        if (dotFound) {
                            return Op.Err;
                        }
                        dotFound = true;
                    }

                    ++index;
                }

                string numSource = s.Substring(start, index - start);

                val = (float) System.Convert.ToDouble(numSource);
                if (neg) {
                    val = -val;
                }

                return Op.Val;
            }

            return Op.Err;
        }

        #region Properties
        /// <summary>
        /// Set V1 and V2 before Parse for the \1, \2 and \% escapes to use them.
        /// </summary>
        public int V1 {
            get { return v1; }
            set { v1 = value; }
        }

        public int V2 {
            get { return v2; }
            set { v2 = value; }
        }
        #endregion
    }
}
