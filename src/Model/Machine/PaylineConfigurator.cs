/*
 * Builds the payline table, where each row lists one grid cell per column, numbered
 * rowCount*column+row. When every path is wanted, AllPayline enumerates all row choices through
 * the recursive GetAllCombination, and CreateForwardSuffixTree indexes the result as a prefix
 * tree. Otherwise the given table is used as is and both trees are set to null. Tree nodes sit in
 * a flat list with the head at index 0 and point to their children by index.
 */
using System;
using System.Linq;

namespace Model.Machine
{
	public class PaylineConfigurator:SlotMachineBase
	{
		/// <summary>
		/// Next payline row to write. It is shared across the recursive GetAllCombination calls and
		/// only ever incremented there.
		/// </summary>
		int currentPaylineIndex;
			
		public PaylineConfigurator(bool hasAllPaylines,int[,] tempPaylineGroup)
		{
			if (hasAllPaylines) 
			{
				// There is one payline per choice of row in each column, so 3 rows and 5 columns
				// give 3^5 = 243.
				paylineCount=(int)UnityEngine.Mathf.Pow(rowCount,columnCount);

				int[,] tempAllPayline = new int[paylineCount,columnCount];
				
				AllPayline(0,ref tempAllPayline);
				
				paylineGroup=tempAllPayline;
				
				if(leftSuffixTree==null)
				{
					leftSuffixTree=new BetterList<TreeNode>();
				}
				
				// CreateForwardSuffixTree adds its head and then walks from index 0, so the list
				// has to start empty.
				leftSuffixTree.Clear();
				
				CreateForwardSuffixTree(tempAllPayline);
			}
			else 
			{
				leftSuffixTree=null;
				rightSuffixTree=null;

				FixedPayline(tempPaylineGroup);
			}
		}

		
		
		public void AllPayline(int columnUpto,ref int[,] paylineInfo)
		{
			currentPaylineIndex=0;

			GetAllCombination(0,ref paylineInfo);
		}
		
		/// <summary>
		/// Depth-first over columns, with the last column changing fastest. With 3 rows and 5
		/// columns the first payline is cells 0, 3, 6, 9, 12, and the next two differ only in
		/// ending at 13 and 14.
		/// </summary>
		void GetAllCombination(int column,ref int[,] tempPaylineGroup)
		{
			for(int row=0;row<rowCount;row++)
			{
				tempPaylineGroup[currentPaylineIndex,column]=rowCount*column+row;
				
				
				if(column==columnCount-1)
				{
					currentPaylineIndex++;
					
					// Keeps the increment after the final payline inside the table.
					currentPaylineIndex=UnityEngine.Mathf.Clamp(currentPaylineIndex,0,tempPaylineGroup.GetLength(0)-1);
					

					// Deeper calls rewrite only the columns that change, so the new payline first
					// copies every earlier column from the previous one.
					for(int iter=0;iter<column;iter++)
					{
						tempPaylineGroup[currentPaylineIndex,iter]=tempPaylineGroup[currentPaylineIndex-1,iter];
					}
				}
				
				
				if(column<columnCount-1)
				{
					GetAllCombination(column+1,ref tempPaylineGroup);
				}
			}
		}
		
		public void FixedPayline(int[,] tempPaylineGroup)
		{
			paylineGroup=tempPaylineGroup;
			paylineCount=paylineGroup.GetLength(0);
		}

		/// <summary>
		/// Builds a trie read left to right. Each payline follows or creates one child per column
		/// whose reelIndex is that cell, and records itself on every node it passes. A node at
		/// depth k therefore lists every payline sharing those first k cells.
		/// </summary>
		public void CreateForwardSuffixTree(int[,] tempPaylineGroup)
		{
			TreeNode head=new TreeNode(-1,-1);

			leftSuffixTree.Add(head);
			
			for(int row=0;row<tempPaylineGroup.GetLength(0);row++)
			{
				int currentTreePointer=0;
				
				for(int col=0;col<columnCount;col++)
				{
					int[] childs = leftSuffixTree[currentTreePointer].GetChilds();

					if( childs==null || childs.Length==0)
					{
						TreeNode addingNode=new TreeNode(-1,tempPaylineGroup[row,col]);
						addingNode.AddPayline(row);
						leftSuffixTree.Add(addingNode);
						leftSuffixTree[currentTreePointer].AddChild(leftSuffixTree.Count-1);

						currentTreePointer=leftSuffixTree.Count-1;
					}
					else
					{
						// This reaches childs.Length only when no child matched and the loop ran
						// through without breaking.
						int traverse = 0;
						
						for (int k = 0; k < childs.Length; k++) 
						{
							if(leftSuffixTree[childs[k]].reelIndex==tempPaylineGroup[row,col])
							{
								currentTreePointer=childs[k];
								leftSuffixTree[childs[k]].AddPayline(row);
								
								break;
							}
							traverse ++;
						}
						
						if(traverse == childs.Length)
						{
							TreeNode addingNode=new TreeNode(-1,tempPaylineGroup[row,col]);
							addingNode.AddPayline(row);
							leftSuffixTree.Add(addingNode);
							leftSuffixTree[currentTreePointer].AddChild(leftSuffixTree.Count-1);
							
							currentTreePointer=leftSuffixTree.Count-1;
						}
					}
					
				}
			}
		}

		/// <summary>
		/// Mirrors CreateForwardSuffixTree from the last column backward. rightSuffixTree must
		/// already exist and be empty, because the head is assumed to be at index 0.
		/// </summary>
		public void CreateReverseSuffixTree(int[,] tempPaylineGroup)
		{
			TreeNode head=new TreeNode(-1,-1);
			
			rightSuffixTree.Add(head);
			
			for(int row=0;row<tempPaylineGroup.GetLength(0);row++)
			{
				int currentTreePointer=0;
				
				for(int col=columnCount-1;col>=0;col--)
				{
					int[] childs = rightSuffixTree[currentTreePointer].GetChilds();


					if( childs==null || childs.Length==0)
					{
						TreeNode addingNode=new TreeNode(-1,tempPaylineGroup[row,col]);
						addingNode.AddPayline(row);
						rightSuffixTree.Add(addingNode);
						rightSuffixTree[currentTreePointer].AddChild(rightSuffixTree.Count-1);
						
						currentTreePointer=rightSuffixTree.Count-1;
					}
					else
					{
						int traverse = 0;
						
						for (int k = 0; k < childs.Length; k++) 
						{
							if(rightSuffixTree[childs[k]].reelIndex==tempPaylineGroup[row,col])
							{
								currentTreePointer=childs[k];
								rightSuffixTree[childs[k]].AddPayline(row);
								
								break;
							}
							traverse ++;

						}
						
						if(traverse == childs.Length)
						{
							TreeNode addingNode=new TreeNode(-1,tempPaylineGroup[row,col]);
							addingNode.AddPayline(row);
							rightSuffixTree.Add(addingNode);
							rightSuffixTree[currentTreePointer].AddChild(rightSuffixTree.Count-1);
							
							currentTreePointer=rightSuffixTree.Count-1;
						}
					}
					
				}
			}
		}
	}

	/// <summary>
	/// value starts at -1, and GetSpinOutcomePaylines sets it to the symbol on the node's cell each
	/// spin; the children are indexes into the same node list, not references.
	/// </summary>
	[System.Serializable]
	public class TreeNode
	{
		public int value;
		/// <summary>
		/// Cell number in the rowCount*column+row scheme, or -1 for the head.
		/// </summary>
		public int reelIndex;
		
		public BetterList<int> paylinesCovered=new BetterList<int>();
		public BetterList<int> childNodePointer=new BetterList<int>();

		public TreeNode(int val,int index)
		{
			value=val;
			reelIndex=index;
		}

		public void AddPayline(int val)
		{
			paylinesCovered.NewAdd(val);
		}

		public void AddChild(int val)
		{
			childNodePointer.NewAdd(val);
		}
		
		public int[] GetChilds()
		{
			return childNodePointer.ToArray();
		}


	}
}
