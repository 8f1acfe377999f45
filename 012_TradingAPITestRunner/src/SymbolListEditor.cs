/*
 * Customizes the collection editor for arrays of test symbols. Items are listed by their original
 * user input, and new items start out expected to succeed. When the editor form loads, its help
 * button is hidden, its title and list label are changed, the embedded property grid is
 * simplified, and the form is widened to at least 640 pixels.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace TradingAPITestRunner
{
    class SymbolListEditor : ArrayEditor
    {
        public SymbolListEditor(Type Type) : base(Type)
        {
        }

        protected override string GetDisplayText(object value)
        {
            var testSymbol = (TestSymbol)value;
            // An item with empty input text shows a placeholder, so a freshly added symbol is
            // still visible in the list.
            if (testSymbol != null && !string.IsNullOrEmpty(testSymbol.UserInput.ToString()))
            {
                return testSymbol.UserInput.OriginalUserInput;
            }

            return "<New Symbol>";
        }

        protected override object CreateInstance(Type Type)
        {
            if (Type == typeof(TestSymbol))
            {
                // Valid is set to true, so a newly added symbol defaults to a request that should
                // succeed.
                return new TestSymbol{Valid=true};
            }

            return base.CreateInstance(Type);
        }

        protected override CollectionForm CreateCollectionForm()
        {
            var Form = base.CreateCollectionForm();

            Form.Load += (sender, arg)=>
            {
                Form.HelpButton = false;
                Form.Text = "Edit Test Symbols";
                // The search matches controls by name and goes only two levels deep; if no control
                // has a matching name, nothing changes.
                foreach (Control control in Form.Controls)
                {
                    foreach (Control childControl in control.Controls)
                    {
                        if (childControl.Name == "membersLabel")
                        {
                            childControl.Text = "&Symbols:";
                        }
                        if (childControl.Name == "propertyBrowser")
                        {
                            var propertyGrid = (PropertyGrid)childControl;
                            propertyGrid.ToolbarVisible = false;
                            // NoSort keeps the symbol's properties in declaration order.
                            propertyGrid.PropertySort = PropertySort.NoSort;
                            propertyGrid.HelpVisible = true;
                        }
                    }
                }

                if (Form.Width < 640)
                {
                    Form.Width = 640;
                }
            };
            return Form;
        }
    }
}
