using pdftronprivate.sdf;

namespace pdftron.PDF
{
	/// <summary>
	/// Keys in this class are lowercase and hyphenated, unlike the other option classes. Each
	/// getter and its setter must use the same literal.
	/// </summary>
	public class PrintToPdfOptions : 
		OptionsBase
	{
		public PrintToPdfOptions() 
			: base()
		{
		}

		/// <summary>
		/// Gets the horizontal-page-margin
		/// </summary>
		public double GetHorizontalPageMargin()
		{
			SDF.Obj val = this.mDict.FindObj("horizontal-page-margin");
			if (val != null && !val.IsNull())
			{
				return val.GetNumber();
			}
			// When unset, the margins read back as 18.0. Page width and height read back as 0.0,
			// and orientation as an empty string.
			return 18.0; // Default
		}

		/// <summary>
		/// Sets the horizontal-page-margin
		/// </summary>
		public PrintToPdfOptions SetHorizontalPageMargin(double value)
		{
			PutNumber("horizontal-page-margin", value);
			return this;
		}

		/// <summary>
		/// Gets the page-height
		/// </summary>
		public double GetPageHeight()
		{
			SDF.Obj val = this.mDict.FindObj("page-height");
			if (val != null && !val.IsNull())
			{
				return val.GetNumber();
			}
			// 0.0 is what comes back when no height was set.
			return 0.0; // Default
		}

		/// <summary>
		/// Sets the page-height
		/// </summary>
		public PrintToPdfOptions SetPageHeight(double value)
		{
			PutNumber("page-height", value);
			return this;
		}

		/// <summary>
		/// Gets the page-orientation
		/// </summary>
		public string GetPageOrientation()
		{
			SDF.Obj val = this.mDict.FindObj("page-orientation");
			if (val != null && !val.IsNull())
			{
				return val.GetAsPDFText();
			}
			return ""; // Default
		}

		/// <summary>
		/// Sets the page-orientation
		/// </summary>
		public PrintToPdfOptions SetPageOrientation(string value)
		{
			PutText("page-orientation", value);
			return this;
		}

		/// <summary>
		/// Gets the page-width
		/// </summary>
		public double GetPageWidth()
		{
			SDF.Obj val = this.mDict.FindObj("page-width");
			if (val != null && !val.IsNull())
			{
				return val.GetNumber();
			}
			// 0.0 is what comes back when no width was set.
			return 0.0; // Default
		}

		/// <summary>
		/// Sets the page-width
		/// </summary>
		public PrintToPdfOptions SetPageWidth(double value)
		{
			PutNumber("page-width", value);
			return this;
		}

		/// <summary>
		/// Gets the vertical-page-margin
		/// </summary>
		public double GetVerticalPageMargin()
		{
			SDF.Obj val = this.mDict.FindObj("vertical-page-margin");
			if (val != null && !val.IsNull())
			{
				return val.GetNumber();
			}
			return 18.0; // Default
		}

		/// <summary>
		/// Sets the vertical-page-margin
		/// </summary>
		public PrintToPdfOptions SetVerticalPageMargin(double value)
		{
			PutNumber("vertical-page-margin", value);
			return this;
		}
	}
}
