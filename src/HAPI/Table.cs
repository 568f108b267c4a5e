namespace HAPI
{
  using System;

  /// <summary>
  /// A Table is an array representation of discrete node's Conditional Probability Potential (CPT) (or Probability Density Potential (PDP)).The multi-dimensional array is laid out in row-major order.
  /// </summary>
  ///
  public class Table
  {
     /// <summary>
     /// Link to the native table. Every native call goes through hcs_myPointer, which checks that
     /// this link is still alive first.
     /// </summary>
     internal hcs_CSCallback.hcs_HObject        hcs_hobject                   = null;

     /// <summary>
     /// Returns the native pointer. It throws ExceptionObjectNotAlive once the native table has
     /// been deleted, so no call ever receives a pointer that is no longer alive.
     /// </summary>
     internal unsafe void* hcs_myPointer()
     {
        if(hcs_hobject.hcs_IsAlive()==false)
        {
          throw new ExceptionObjectNotAlive();
        }

        return hcs_hobject.hcs_GetCPointer();
     }

     /// <summary>
     /// Returns true if the object in question has not been deleted.
     /// </summary>
     ///
     ///
     public  bool             IsAlive()
     {
        return hcs_hobject.hcs_IsAlive();
     }
     
    /// <summary>
    /// Registers this wrapper as the native table's back pointer, with hcs_delete as the release
    /// callback. hcs_Convert reads it later to find this same object again. Only hcs_Convert calls
    /// this constructor.
    /// </summary>
    private unsafe Table(void * hcs_tablePtr) 
    {

      hcs_hobject =new hcs_CSCallback.hcs_HObject(this,hcs_tablePtr);
      hcs_CApi.hcs_C.h_table_set_backpointer(hcs_myPointer(), 
      hcs_CSCallback.hcs_Manager.hcs_NewRef(hcs_hobject),hcs_CSCallback.hcs_Manager.hcs_delete);
    }


      /// <summary>
      /// Maps a native pointer to its wrapper. A back pointer of -1 means no wrapper exists yet, so
      /// one is created. Any other value is a registry index, and the stored object is returned.
      /// This keeps one managed Table per native table.
      /// </summary>
      internal static unsafe Table hcs_Convert(void * hcs_tablePtr)
      {
        // Checked before the back pointer lookup, so a null pointer never reaches the native side.
        ExceptionIxsazo.ThrowIfNull(hcs_tablePtr);

        Table                           hcs_result         = null;           
        int                             hcs_backPointer    =hcs_CApi.hcs_C.                            h_table_get_backpointer(hcs_tablePtr);

       if(hcs_backPointer==-1)
       {
          hcs_result= new Table(hcs_tablePtr);
          
       }
       else
       {
          hcs_result=(Table)(hcs_CSCallback.hcs_Manager.hcs_GetHObject(hcs_backPointer).hcs_GetCSApiObject());
       }

      return hcs_result;

      }



     /// <summary>
     /// Delete the table and free all memory it occupies.
     /// </summary>
     ///
     public unsafe void         Delete()
     {
        // Status code from the native call; a nonzero status becomes an exception.
        ExceptionIxsazo.ThrowException( hcs_CApi.hcs_C. h_table_delete( hcs_myPointer()  )); 

     }
         /// <summary>
         ///  Gets the covariance of the continuous chance nodes @a node1 and @a node2 in
         ///  row @a i (occuring the parents of the nodes).
         /// </summary>
         ///
         /// <param name="i">
         ///  A row.
         /// </param>
         ///
         /// <param name="node1">
         ///  A continuous chance node.
         /// </param>
         ///
         /// <param name="node2">
         ///  A continuous chance node.
         /// </param>
         ///
        public unsafe double  GetCovariance( ulong  i,  ContinuousChanceNode  node1,  ContinuousChanceNode  node2)
        {
           // Both nodes must be non-null, because each one's pointer is passed to the native call.
           ExceptionIxsazo.ThrowArgumentIsNull(node1==null || node2==null);
           // The row index goes through the pruner before it is passed to the native side.
           double covariance = hcs_CApi.hcs_C.                                            h_table_get_covariance(hcs_myPointer(),hcs_TypePruner.prune(i),node1.hcs_myPointer(),node2.hcs_myPointer());
           // The native call returns only a double, with no status. Any error is picked up
           // separately, right after the call.
           ExceptionIxsazo.ThrowException();
           return covariance;
        }

        /// <summary>
        /// Gets the size (length) of the table.
        /// </summary>
        public ulong GetSize()
        {
          // Public form of the size. GetSizeNative is the one that every bounds check below
          // shares.
          return hcs_TypePruner.prune( GetSizeNative()); 
        }
        
        /// <summary>
        /// Shared by all bounds checks. A size the check rejects turns into an exception here.
        /// </summary>
        private unsafe ulong GetSizeNative()
        {
           ulong size = hcs_CApi.hcs_C.h_table_get_size(hcs_myPointer());
           ExceptionIxsazo.ThrowIfUnderZero(size);
           return size;
        }

        /// <summary>
        /// Get the data array of the table.
        /// All data in the table are stored in a 1 dimensional array in row-major order, Array included. The size of the array is the same as GetSize().
        /// </summary>
        public unsafe   double [] GetData()
        {

           // The size is read before the data pointer. A size of 0 gives an empty array and no
           // reads at all.
           ulong size                         = GetSizeNative(); 
           double *   pointer                 = hcs_CApi.hcs_C.h_table_get_data(hcs_myPointer());
           ExceptionIxsazo.ThrowException();
           double[]   data                    =new double[size];

           for(ulong i=0;i<size;++i)
           {
             data[i]=pointer[i]; 
           }
           return data;
        }





        /// <summary>
        /// Get a range of values from the raw data array.
        /// Get a segment of the table stored in row-major order.
        /// There can be no gaps in the table.
        /// </summary>
        ///
        /// <param name="data">
        /// Destination array.
        /// </param>
        /// <param name="start">
        /// The start position of the segment in the array.
        /// </param>
        /// <param name="count">
        /// The number of values to copy.
        /// </param>
        ///
        public unsafe void    GetData( ref double [] data,  ulong  start,  ulong  count)
        {
           // The destination is filled from index 0, not from start.
           ExceptionIxsazo.ThrowArgumentIsNull(data);
           ulong                                                                          size           =GetSizeNative(); 
           ulong                                                                          newStart       =hcs_TypePruner.prune(start);
           ulong                                                                          newCount       =hcs_TypePruner.prune(count);
           // The segment must fit both the table and the destination. Example: size 12, start 10,
           // count 3 gives 13, which is more than 12, so it is rejected. The same count with a
           // destination of length 2 is also rejected.
           if(newStart+newCount>(size) || (System.Int64)(newCount)> data.Length)
           {
             throw new ExceptionUsage(hcs_HAPIConstants.hcs_array_exceeds_table_length);
           }

           // The pointer is fetched only after the bounds check, so nothing is read when the check
           // fails.
           double *   pointer   =hcs_CApi.hcs_C.h_table_get_data(hcs_myPointer());
           ExceptionIxsazo.ThrowException();
           
           for(ulong i=0; i<(newCount);++i)
           {
             
              data[i ]  =pointer[ newStart+i];
           }
        }



        /// <summary>
        /// Get the element of the data array at a position with index.
        /// </summary>
        ///
        /// <param name="index">
        /// The index of the position.
        /// </param>
        ///
        public unsafe  double  GetDataItem( ulong  index)
        {
          ulong                                           size        =GetSizeNative(); 
           ulong                                          newIndex    =  hcs_TypePruner.prune(index);
           // Valid indices run from 0 to size-1. On an empty table every index is rejected.
           if(newIndex>=(size))
           {
             throw new ExceptionUsage(hcs_HAPIConstants.hcs_exception_index_is_out_of_bounds);
           }

           // Raw read from native memory. The check above is the only guard on the index.
           double *   pointer  =hcs_CApi.hcs_C.h_table_get_data(hcs_myPointer());
           ExceptionIxsazo.ThrowException();
            return pointer[newIndex];
        }
         /// <summary>
         ///  Gets the expected value (mean) in row @a i (occuring the parents of node @a node) of a
         ///  continuous chance node.
         /// </summary>
         ///
         /// <param name="i">
         ///  A row.
         /// </param>
         ///
         /// <param name="node">
         ///  A continuous chance node.
         /// </param>
         ///
      public unsafe double   GetMean( ulong  i, ContinuousChanceNode  node)
      {
           // A null node is rejected before its pointer is read.
           ExceptionIxsazo.ThrowArgumentIsNull(node);
           double mean = hcs_CApi.hcs_C.                                     h_table_get_mean(hcs_myPointer(),hcs_TypePruner.prune(i),node.hcs_myPointer());
           // As with the covariance, the status is checked after the returned value is received.
           ExceptionIxsazo.ThrowException();
           return mean;
      }

      /// <summary>
      /// Gets the list of nodes spanning this table.
      /// </summary>
      ///
      public unsafe NodeList    GetNodes()
      {
           // Wraps the native node list in a new NodeList on every call.
           return new NodeList( hcs_CApi.hcs_C.h_table_get_nodes( hcs_myPointer()));

      }



      /// <summary>
      /// Gets the variance in row @a i (occuring the parents of node @a node) of a continuous chance 
      /// node.
      /// </summary>
      ///
      /// <param name="i">
      ///   A row.
      /// </param>
      ///
      ///  <param name="node">
      /// A continuous chance node.
      /// </param>
      ///
      public unsafe double    GetVariance( ulong  i, ContinuousChanceNode  node)
      {
          ExceptionIxsazo.ThrowArgumentIsNull(node);
          // The row is a row of the table, pruned like every other index here.
          double variance = hcs_CApi.hcs_C.                                     h_table_get_variance(hcs_myPointer(), hcs_TypePruner.prune(i),node.hcs_myPointer());
          ExceptionIxsazo.ThrowException();
          return variance;
      }


      /// <summary>
      /// Reorder the dimensions of the table to correspond with the order of the nodes NodeList.
      /// </summary>
      ///
      ///
      /// <param name="nodes">
      /// The array of nodes, having the same number of nodes as this table has dimensionsN
      /// </param>
      ///
      

      public unsafe void    ReorderNodes( NodeList  nodes)
      {
          ExceptionIxsazo.ThrowArgumentIsNull(nodes);
          // The list must have one node per table dimension; the native status reports a mismatch.
          ExceptionIxsazo.ThrowException( hcs_CApi.hcs_C.h_table_reorder_nodes( hcs_myPointer(), nodes.hcs_GetNodeHObjects()));
      }
         /// <summary>
         ///  Set the table data.
         ///  All data in the table are stored in a 1 dimensional array in row-major order, Array included. The size of the array is the same as GetSize().
         /// </summary>			
         ///
         /// <param name="newData">
         ///  The new content of the table.
         /// </param>
         ///

      public unsafe      void  SetData( double []  newData  )
      {
          ExceptionIxsazo.ThrowArgumentIsNull(newData);
          ulong                                     size   =GetSizeNative(); 

          // Length must equal the size exactly. Example: a table of 8 entries accepts only an
          // 8-element array, not 7 and not 9.
          if((ulong)newData.LongLength!=size)
          {
            throw new ExceptionUsage(hcs_HAPIConstants.hcs_size_mismatch);
          }

           // Writes go straight into native memory, one element at a time.
           double *   pointer   =hcs_CApi.hcs_C.h_table_get_data(hcs_myPointer());
           ExceptionIxsazo.ThrowException();

          for (ulong i=0;i!=size;++i)
          {
            
            pointer[i]=newData[i];
          }

          // Called after writes through the raw pointer, as every setter here does. Keep it after
          // the writes.
          hcs_CApi.hcs_C._h_table_touch(hcs_myPointer());
       }



        /// <summary>
        /// Set a range of values in the raw data array.
        /// Set a segment of the table stored in row-major order.
        /// There can be no gaps in the table.
        /// </summary>
        ///
        /// <param name="data">
        /// Source array.
        /// </param>
        /// <param name="start">
        /// The start position of the segment in the array.
        /// </param>
        /// <param name="count">
        /// The number of values to copy.
        /// </param>
        ///

      public unsafe    void SetData( double []  data,  ulong  start,  ulong  count)
      {
        ExceptionIxsazo.ThrowArgumentIsNull(data);
        ulong size= GetSizeNative();
        ulong newStart=hcs_TypePruner.prune(start);
        ulong newCount= hcs_TypePruner.prune(count);
        // Same rule as the segment read. The values come from data[0..count) and go to start
        // through start+count-1. Example: size 12, start 4, count 8 ends exactly at 11 and is
        // accepted.
        if(newStart+newCount>(size)||(newCount>(ulong)data.LongLength))
        {
             throw new ExceptionUsage(hcs_HAPIConstants.hcs_array_exceeds_table_length);
        }
        // The pointer is fetched only after validation, so a rejected call writes nothing.
        double *   pointer   =hcs_CApi.hcs_C.h_table_get_data(hcs_myPointer());
        ExceptionIxsazo.ThrowException();
        for (ulong i=0; i!=(newCount);++i)
        {
          
          pointer[newStart+i]=data[i];
        }

        // Follows the raw writes, as in the other setters.
        hcs_CApi.hcs_C._h_table_touch(hcs_myPointer());

      }

        /// <summary>
        /// Set the element of the data array at a position with index.
        /// </summary>  
        ///
        /// <param name="index">
        /// The index of the position.
        /// </param>
        ///
        /// <param name="value">
        /// The new content of the position.
        /// </param>
        ///
      public unsafe    void SetDataItem( ulong  index,  double  value)
      {
         ulong       size        = GetSizeNative(); 
         ulong       newIndex    =  hcs_TypePruner.prune(index);
         // Valid indices run from 0 to size-1.
         if(newIndex>=(size))
         {
           throw new ExceptionUsage(hcs_HAPIConstants.hcs_exception_index_is_out_of_bounds);
         }

         double *   pointer  =hcs_CApi.hcs_C.h_table_get_data(hcs_myPointer());
         ExceptionIxsazo.ThrowException();
         
         // Single raw write. The bounds check above is its only guard.
         pointer[       newIndex  ]    =  value;


         // Comes after the write, as in the other setters.
         hcs_CApi.hcs_C._h_table_touch(hcs_myPointer());

      }
        /// <summary>
        /// Sets every element of the data array to value param
        /// </summary>
        ///
        ///
        public unsafe   void SetAllDataItems(double value)
        {
          // Every entry receives the same value. On an empty table the loop does nothing, but the
          // touch call still runs.
          ulong         size                         =GetSizeNative(); 
          double *      pointer                      =hcs_CApi.hcs_C.h_table_get_data(hcs_myPointer());
          ExceptionIxsazo.ThrowException();

          for (ulong i=0; i!=(size);++i)
          {
             pointer[i]  =value;
          }


           hcs_CApi.hcs_C._h_table_touch(hcs_myPointer());
        }


      /// <summary>
      /// Get the index corresponding to a configuration.
      /// Returns the index y computed as the sum of
      /// configuration[i] * s[i] for i from 0 to rank - 1,
      /// where rank is the dimensionality of the table
      /// and s[i] is the step size of dimension i of the table.
      /// </summary>
      /// <param name="configuration">
      /// An array with rank elements holding the configuration
      ///</param>
      ///
      public unsafe ulong     GetIndex( ref ulong [] configuration)
      {
          ExceptionIxsazo.ThrowArgumentIsNull(configuration);
          // The array needs at least rank entries. A longer array is accepted, and all of its
          // entries are copied.
          if(configuration.Length< (System.Int64)(hcs_CApi.hcs_C.h_table_d_rank(hcs_myPointer())))
          {
            throw new ExceptionUsage(hcs_HAPIConstants.hcs_size_mismatch);
          }
          
          // Stack buffer sized to the caller's array and released on return. The pruned values are
          // passed in here.
          ulong *       newConfiguration     =stackalloc ulong[configuration.Length];
          for(int i=0;i!=configuration.Length;++i)
          {
            newConfiguration[i]=hcs_TypePruner.prune(configuration[i]);
          }
          
          // Row-major order, so the last dimension has step 1. Example: dimensions 2×3 give steps
          // 3 and 1, and configuration {1,2} gives index 1*3+2*1 = 5.
          ulong         newIndex            =  hcs_CApi.hcs_C.h_table_get_index_from_configuration(hcs_myPointer(), newConfiguration);

          ExceptionIxsazo.ThrowException();

          return   hcs_TypePruner.prune(newIndex);
      }

      /// <summary>
      /// Get a configuration corresponding to an index.
      /// </summary>
      ///
      /// <param name="configuration">
      /// An array with rank elements, will be set to hold the configuration
      ///</param>
      ///
      /// <param name="index">
      /// An index into the table.
      /// </param>
      public unsafe void    GetConfiguration( ref ulong [] configuration,  ulong  index)
      {
          ExceptionIxsazo.ThrowArgumentIsNull(configuration);
          ulong         newIndex      =hcs_TypePruner.prune(index);
          // Needs at least rank entries and an index below the size. Example: a table of size 6
          // rejects index 6.
          if(configuration.Length< (System.Int64)(hcs_CApi.hcs_C.h_table_d_rank(hcs_myPointer())) || newIndex>=(GetSizeNative())  )
          {
            throw new ExceptionUsage(hcs_HAPIConstants.hcs_size_mismatch);
          }
          

          // The native call fills this buffer. It is then copied back, pruning each entry.
          ulong *         newConfiguration           =stackalloc ulong[configuration.Length];
          // A failed conversion throws before the caller's array is touched.
          ExceptionIxsazo.ThrowException(                                  hcs_CApi.hcs_C.h_table_get_configuration_from_index(hcs_myPointer(), newConfiguration,newIndex));           

          for(int i=0;i!=configuration.Length;++i)
          {
            configuration[i]      =hcs_TypePruner.prune(newConfiguration[i]);
          }
      }
           /// <summary>
           ///  Gets the size, i.e. the number of elements, of a continuous table.
           /// </summary>
           ///
      public unsafe ulong    GetCGSize()
      {
            // The size of a continuous table, reported separately from GetSize.
            ulong newSize=hcs_CApi.hcs_C.                                             h_table_get_cg_size(hcs_myPointer());
            ExceptionIxsazo.ThrowException();

            return   hcs_TypePruner.prune( newSize);
      }


      /// <summary>
      /// Computes the probability of a ContinuousDistributionModel being in an interval.
      /// </summary>
      /// <returns>
      /// Probability of the ContinuousDistributionModel falling into the given interval
      /// </returns>
      /// <param name="x">
      /// Start of the interval
      /// </param>
      /// <param name="y">
      /// End of the interval
      /// </param>
      ///
      public unsafe double ComputeProbabilityOfInterval(double x, double y)
      {
        // The interval runs from x to y, and both values are passed through unchanged.
        double probability = hcs_CApi.hcs_C.h_table_compute_probability_of_interval(
          hcs_myPointer(),x,y);
        ExceptionIxsazo.ThrowException();
        return probability;
      }
    
  }
}
