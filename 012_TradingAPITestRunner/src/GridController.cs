using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using MiroZa.quaviRel.Trading;
using MiroZa.quaviRel.Trading.Attributes;
using MiroZa.quaviRel.Trading.Internals;
using ManagedPluginHost;

namespace TradingAPITestRunner
{
	using ApplicationSideRecordData = Trading.ApplicationSideRecordData;

	/// <summary>
	/// Manages a trading-api-data grid.
	/// </summary>
	class GridController
	{
		readonly ListView grid;
		readonly Connection connection;
		readonly TopicType topicType;

		TradeField[] fields;
		IDictionary<string, int> fieldIndexes;

		/// <summary>
		/// Construct.
		/// </summary>
		/// <param name="grid">The grid to manage.</param>
		/// <param name="connection">to subscribe for update events.</param>
		/// <param name="topicType">to manage.</param>
		public GridController(ListView grid, Connection connection, TopicType topicType)
		{
			this.grid = grid;
			this.connection = connection;
			this.topicType = topicType;

			this.connection.Plugin.OnConnectionStateEventHandler += OnConnectionStateChanged;

			grid.Clear();

			// Reset
			ReadFields();
			UpdateHeader();
			SubscribeDataEvents();
		}

		/// <summary>
		/// Obtains field metadata from the interface.
		/// </summary>
		void ReadFields()
		{
			fields = connection.Host.LoadPluginInfo().topics.First(topic => topic.type == this.topicType).fields;

			// Simplify fields IDs by omitting prefixes
			for(int i = 0; i < fields.Count(); i++)
			{
				fields[i].Id = fields[i].Id.Split('.').Last();
			}
		}

		/// <summary>
		/// Updates grid column names and IDs.
		/// </summary>
		void UpdateHeader()
		{
			if(fields == null)
			{
				grid.Columns.Clear();
				return;
			}

			// Add columns and record field indexes for every column
			fieldIndexes = new Dictionary<string, int>();
			int columnIndex = 0;

			foreach(var field in fields.Where(field => field.Visible))
			{
				grid.Columns.Add(field.Id, field.Name);
				fieldIndexes[field.Id] = columnIndex++;
			}
		}

		/// <summary>
		/// Clears the grid whenever the Trading API connection is in a different state than 'Logged In'.
		/// </summary>
		void OnConnectionStateChanged(ConnectionState state)
		{
			switch(state)
			{
				case ConnectionState.InternalError:
				case ConnectionState.Disconnected:
				case ConnectionState.Blocked:
					grid.Items.Clear();
					break;
			}
		}

		/// <summary>
		/// Subscribes to data events on the Trading API connection.
		/// </summary>
		void SubscribeDataEvents()
		{
			switch(topicType)
			{
				case TopicType.Account:
					connection.Plugin.OnAccountDataEventHandler += OnData;
					break;
				case TopicType.Execution:
					connection.Plugin.OnExecutionDataEventHandler += OnData;
					break;
				case TopicType.Order:
					connection.Plugin.OnOrderDataEventHandler += OnData;
					break;
				case TopicType.Position:
					connection.Plugin.OnPositionDataEventHandler += OnData;
					break;
                case TopicType.Message:
                    connection.Plugin.OnMessageDataEventHandler += OnData;
                    break;
			}
		}

		/// <summary>
		/// Unsubscribes from data events on the Trading API connection.
		/// </summary>
		void UnsubscribeDataEvents()
		{
			switch(topicType)
			{
				case TopicType.Account:
					connection.Plugin.OnAccountDataEventHandler -= OnData;
					break;
				case TopicType.Execution:
					connection.Plugin.OnExecutionDataEventHandler -= OnData;
					break;
				case TopicType.Order:
					connection.Plugin.OnOrderDataEventHandler -= OnData;
					break;
				case TopicType.Position:
					connection.Plugin.OnPositionDataEventHandler -= OnData;
					break;
                case TopicType.Message:
                    connection.Plugin.OnMessageDataEventHandler -= OnData;
                    break;
			}
		}

		// 
		// Data handling
		//

		void OnData(ApplicationSideRecordData record)
		{
			UpdateOrInsertRecord(record);
		}

		/// <summary>
		/// Updates an existing record or inserts a new one.
		/// </summary>
		void UpdateOrInsertRecord(ApplicationSideRecordData newRecord)
		{
			if(string.IsNullOrEmpty(newRecord.Id))
			{
				InsertRecord(newRecord);
				return;
			}

			// Find existing records
			for(int i = 0; i < grid.Items.Count; i++)
			{
				var item = grid.Items[i];

				var oldRecord = item.Tag as ApplicationSideRecordData;
				if(oldRecord == null)
				{
					continue;
				}

				if(oldRecord.Id != newRecord.Id)
				{
					continue;
				}

                // replace row(s) content
				ReplaceContent(grid.Items, i, CreateRows(newRecord));
				return;
			}

			InsertRecord(newRecord);
		}

		static void ReplaceContent(ListView.ListViewItemCollection items, int i, IEnumerable<ListViewItem> rows)
		{
			foreach(var row in rows)
			{
				// a refreshed row stays selected, so Modify and Cancel still find it
				bool selected = items[i].Selected;
				items[i] = row;
				row.Selected = selected;
				i++;
			}
		}

		void InsertRecord(ApplicationSideRecordData record)
		{
            var rows = CreateRows(record);
            grid.Items.AddRange(rows);
		}

		static string FormatValue(TradeField Field, object Value)
		{
			if(Value == null)
			{
				return string.Empty;
			}

			if(Field.Type.IsArray)
			{
				return string.Empty;
			}

			if(Field.Format == FormatType.Date && Value is DateTime)
			{
				return ((DateTime)Value).ToShortDateString();
			}

			return Value.ToString();
		}

        ListViewItem[] CreateRows(ApplicationSideRecordData record)
        {
            // When order row with legs
            if(topicType == TopicType.Order && record["multileg-symbol"] != null)
            {
                return CreateMultilegOrderRows(record);
            }
            else
            {
                return new[] { CreateRow(record) };
            }
        }

        ListViewItem CreateRow(ApplicationSideRecordData record)
        {
            var row = new ListViewItem();

            bool firstField = false;
            foreach (var field in fields.Where(Field => Field.Visible))
            {
                var value = record.HasValue(field.Id) ? record[field.Id] : null;
                string formattedValue = FormatValue(field, value);
                if (firstField)
                {
                    row.SubItems.Add(formattedValue);
                }
                else
                {
                    row.Text = formattedValue;
                    firstField = true;
                }


            }

            row.Tag = record;

            return row;
        }

        /// <summary>
        /// Creates a main order row, as well as separate rows for all of the multileg combo order's legs.
        /// </summary>
        ListViewItem[] CreateMultilegOrderRows(ApplicationSideRecordData record)
        {
            // Create main row
            var mainRow = CreateRow(record);

            // Create legs rows
            var legRows = CreateOrderLegRows(record);

            // Done
            legRows.Insert(0, mainRow);
            return legRows.ToArray();
        }

        /// <summary>
        /// Creates leg rows for a multileg combo order. For now, only symbol, quantity, and action fields are filled and displayed.
        /// </summary>
        List<ListViewItem> CreateOrderLegRows(ApplicationSideRecordData record)
        {
            // Get symbols
            var legSymbols = (string[])record["multileg-symbol"];

            // Relation of CombolLeg field IDs and top level order field's IDs
            // "multileg-symbol" : "symbol"
            // "multileg-quantity" : "quantity"
            // "multileg-action" : "action"

            var legToOrderFields = new Dictionary<string, string>
            {
                { "multileg-symbol", "symbol" },
                { "multileg-quantity", "quantity" },
                { "multileg-action", "action" },
            };

            // Create leg rows
            int fieldsCount = fields.Length;
            var legRows = legSymbols
                .Select(symbol => new ListViewItem(new string[fieldsCount])
                {
                    Text = string.Format("└ {0}", symbol),
                })
                .ToList();

            // Fill leg rows data
            foreach (var legField in fields.Where(Field => Field.Type.IsArray && Field.Id != "multileg-symbol"))
            {
                var values = record[legField.Id] as System.Collections.IEnumerable;

                string orderFieldId = legToOrderFields.ContainsKey(legField.Id) ? legToOrderFields[legField.Id] : legField.Id;
                int columnIndex = fieldIndexes[orderFieldId];

                int i = 0;
                foreach (var legValue in values)
                {
                    legRows[i++].SubItems[columnIndex].Text = legValue.ToString();
                }
            }

            return legRows;
        }
	}
}
