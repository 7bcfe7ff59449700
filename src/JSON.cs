/*
 * Parses JSON text with one forward-moving cursor shared by all the parse methods. ParseValue
 * skips whitespace, commas and colons alike, then dispatches on the current character. Arrays and
 * objects call it in a loop until a closing bracket comes back as a JsonEndToken. Results are
 * null, bool, int or double, string, ArrayList and Hashtable, and separator placement is never
 * checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// JSON deserializer
/// </summary>
namespace CaptchaService
{
    /// <summary>
    /// Stringified JSON parser and reader
    /// </summary>
    public class JsonParser
    {
        public JsonParser(string text)
        {
            this.jsonText = text;
            // Null text gets length -1, so IsAtEnd is true at once and ParseDocument yields null.
            this.textLength = text != null ? text.Length : -1;
        }

        protected string jsonText; // The string to parse
        protected int textLength = -1; // The string length
        protected int position; // the position of the index pointer

        /// <summary>
        /// The string to parse
        /// </summary>
        public string Text
        {
            get { return this.jsonText; }
        }

        /// <summary>
        /// Whether the index pointer has reached the end of the string
        /// </summary>
        public bool IsAtEnd
        {
            get { return this.textLength <= this.position; }
        }

        public override string ToString()
        {
            return this.jsonText;
        }

        /// <summary>
        /// if the char is - or a digit, or (unless it starts a number) . e E or +, true
        /// </summary>
        protected static bool IsNumeric(char character, bool isStart)
        {
            // A number may begin only with a minus sign or a digit; dots, exponent letters and
            // plus signs count only after the first character.
            return '-' == character || char.IsDigit(character) || (!isStart && ('.' == character || 'e' == character || 'E' == character || '+' == character));
        }

        protected static bool IsNumeric(char character)
        {
            return JsonParser.IsNumeric(character, false);
        }

        /// <summary>
        /// space, tab, cr or nl
        /// </summary>
        protected static bool IsWhitespace(char character)
        {
            return ' ' == character || '\t' == character || '\r' == character || '\n' == character;
        }

        /// <summary>
        /// , or :
        /// </summary>
        protected static bool IsSeparator(char character)
        {
            return ',' == character || ':' == character;
        }

        /// <summary>
        /// Called with the cursor on a character already known to start a number. The loop takes
        /// that character unconditionally and then each following numeric one, so 12.5e3 is read
        /// whole and stops before a comma.
        /// </summary>
        protected object ParseNumber()
        {
            StringBuilder builder = new StringBuilder();
            do
            {
                builder.Append(this.jsonText[this.position++]);
            } while (!this.IsAtEnd && JsonParser.IsNumeric(this.jsonText[this.position]));

            string number = builder.ToString();
            // Text containing any of three pooled markers becomes a double, with the first marker
            // swapped for the current culture's decimal separator. Everything else is parsed as
            // int, so a value beyond int range throws OverflowException.
            return (number.Contains(StringPool.PooledString173()) ||
                    number.Contains(StringPool.PooledString174()) ||
                    number.Contains(StringPool.PooledString175()))
                       ? double.Parse(number.Replace(StringPool.PooledString173(), CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator),
                                      NumberStyles.Float)
                       : (object)int.Parse(number, NumberStyles.Integer);
        }

        /// <summary>
        /// Entered with the cursor on the opening quote. Each pass advances before reading, which
        /// skips that quote, and the closing quote is consumed before returning.
        /// </summary>
        protected string ParseString()
        {
            var builder = new StringBuilder();
            while (!this.IsAtEnd)
            {
                this.position++;
                var current = this.jsonText[this.position];
                if ('"' == current)
                {
                    this.position++;
                    break;
                }
                if ('\\' == current)
                {
                    this.position++;
                    current = this.jsonText[this.position];
                    // Escapes not listed here, such as an escaped quote or backslash, append the
                    // escaped character itself.
                    switch (current)
                    {
                        case 'b':
                            {
                                current = '\b';
                                break;
                            }
                        case 'f':
                            {
                                current = '\f';
                                break;
                            }
                        case 'n':
                            {
                                current = '\n';
                                break;
                            }
                        case 'r':
                            {
                                current = '\r';
                                break;
                            }
                        case 't':
                            {
                                current = '\t';
                                break;
                            }
                        case 'u':
                            {
                                // Reads the four hex digits after u, so 0041 gives A. Advancing
                                // four here, plus the next pass's increment, lands just past the
                                // last digit.
                                current = Convert.ToChar(int.Parse(this.jsonText.Substring(this.position + 1, 4),NumberStyles.AllowHexSpecifier));
                                this.position += 4;
                                break;
                            }
                    }
                }
                builder.Append(current);
            }
            return builder.ToString();
        }

        /// <summary>
        /// The opening bracket is already consumed, and the JsonEndToken for the closing bracket
        /// ends the loop without being added.
        /// </summary>
        protected IList ParseArray()
        {
            var items = new ArrayList();
            while (!this.IsAtEnd)
            {
                var value = ParseValue();
                if (value is JsonEndToken)
                {
                    break;
                }
                items.Add(value);
            }
            return items;
        }

        /// <summary>
        /// Keys and values alternate, with the colon skipped as a separator. A non-string key fails
        /// the cast, and a repeated key makes Hashtable.Add throw.
        /// </summary>
        protected IDictionary ParseObject()
        {
            var entries = new Hashtable();
            while (!this.IsAtEnd)
            {
                var key = ParseValue();
                if (key is JsonEndToken)
                {
                    break;
                }
                entries.Add((string) key, ParseValue());
            }
            return entries;
        }

        protected object ParseValue()
        {
            while (!this.IsAtEnd)
            {
                var current = this.jsonText[this.position];
                if (JsonParser.IsWhitespace(current) || JsonParser.IsSeparator(current))
                {
                    this.position++;
                    continue;
                }
                // Literals are recognized by their first letter alone and skipped by a fixed four
                // or five characters.
                if ('n' == current)
                {
                    this.position += 4;
                    return null;
                }
                if ('t' == current)
                {
                    this.position += 4;
                    return true;
                }
                if ('f' == current)
                {
                    this.position += 5;
                    return false;
                }
                if (JsonParser.IsNumeric(current, true))
                {
                    return ParseNumber();
                }
                if ('"' == current)
                {
                    return ParseString();
                }
                if ('[' == current)
                {
                    this.position++;
                    return ParseArray();
                }
                if ('{' == current)
                {
                    this.position++;
                    return ParseObject();
                }
                // Either closing bracket ends whichever array or object is open, since the token
                // does not record its kind.
                if (']' == current || '}' == current)
                {
                    this.position++;
                    return new JsonEndToken();
                }

                // Any other character throws FormatException.
                throw new FormatException();
            }
            return null;
        }

        public ICollection ParseDocument()
        {
            // Resets the cursor so the instance can be parsed again. A top-level value that is not
            // an array, object or null fails the cast.
            this.position = 0;
            return (ICollection) this.ParseValue();
        }

        /// <summary>
        /// Parses the given JSON text.
        /// </summary>
        /// <param name="text">The JSON text.</param>
        /// <returns>The parsed array or object.</returns>
        public static ICollection Parse(string text)
        {
            return new JsonParser(text).ParseDocument();
        }
    }

    /// <summary>
    /// Marks the end of an array or object.
    /// </summary>
    /// <remarks>Only internally used</remarks>
    public class JsonEndToken
    {
    }
}
