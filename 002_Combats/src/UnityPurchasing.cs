using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
