/*
 * Splits an expression into tokens: a delimiter character alone, or the run of characters up to
 * the next delimiter, with spaces skipped between tokens. PeekNext looks ahead without consuming,
 * and GetNext consumes the token and records it in Current. Both return null at the end of input.
 */
using System;

namespace ObjectRepository
{
	internal class Tokenizer
	{
		private string expression;
		private char[]  delimiter;
		private string  current = null;
		private int index = 0;
		private int peekIndex = 0;

		public Tokenizer(string expression, char[] delimiter)
		{
			// The appended space makes a final name end at a delimiter whenever space is one of
			// the delimiters.
			this.expression = expression + ' ';
			this.delimiter = delimiter;
		}

		public string GetNext()
		{
			current = PeekNext();
			if (current != null)
				index = this.peekIndex;
			return current;
		}

		public string PeekNext()
		{
			peekIndex = index;
			EatWhite(ref peekIndex);

			if (!IsEoi(ref peekIndex))
			{
				int i = expression.IndexOfAny(delimiter, peekIndex);
				if (i >= 0)
				{
					if (peekIndex == i)
						return expression[peekIndex++].ToString();
					else
					{
						string ret = expression.Substring(peekIndex, i-peekIndex);
						peekIndex = peekIndex + ret.Length;
						return ret;
					}
				}
				else
				{
					string ret = expression.Substring(peekIndex);
					peekIndex = expression.Length;
					return ret;
				}
			}
			else
				return null;
		}

		public string Current
		{
			get {return current;}
		}

		public bool EOI
		{
			get {int i = index; EatWhite(ref i); return IsEoi(ref i);}
		}

		private bool IsEoi(ref int index)
		{
			return index >= expression.Length;
		}

		private void EatWhite(ref int index)
		{
			while (!IsEoi(ref index))
			{
				if (expression[index] != ' ') return;
				index++;
			}
		}
	}
}
